/*
 * Bootstraps the app: it initialises the platform layer once and caches a start interstitial, then
 * builds one persistent "Global" object that carries the shared managers. Later scene loads find
 * that object by name and skip the setup, so the components, the SaRecovery-to-SaGameData wiring
 * and the DGSta start happen only once.
 */
using UnityEngine;

public class SaInit : MonoBehaviour
{
    public GameObject prefabGlobal;

    void Awake()
    {
        if(!Platform.isInited) {
            Platform.Init();
            DDJni.CacheStartInterstitial();
        }

        GameObject globalObject = GameObject.Find("Global");
        if(null == globalObject) {
            globalObject = Instantiate(prefabGlobal) as GameObject;
            globalObject.name = "Global";
            DontDestroyOnLoad(globalObject);

            globalObject.AddComponent<Network>();
            globalObject.AddComponent<SaTimerMgr>();
            globalObject.AddComponent<SaGameConfig>();
            globalObject.AddComponent<SaRecovery>();
            SaRecovery.Current.timesDelegate = new GetTimes(SaGameData.ShareInstance.GetTimes);
            SaRecovery.Current.nextTimeStampDelegate = new GetNextTimeStamp(SaGameData.ShareInstance.GetNextTimeStamp);
            SaRecovery.Current.eventTimesChanged += SaGameData.ShareInstance.OnTimesChanged;
            SaRecovery.Current.eventNextTimeStampChanged += SaGameData.ShareInstance.OnNextTimeStampChanged;

            DGSta.Start("ballmania");
        }
    }
	
}
