// Stand-in for the platform SDK's entry point (Platform) and its native-callback bridge
// (UnityMessenger): the persistent "UnityMessenger" object that native code sends messages to,
// the purchase and start-interstitial events, and the video and purchase listeners.
using System.Collections.Generic;
using UnityEngine;

public static class Platform
{
    public static bool isInited;

    public static void Init()
    {
        isInited = true;
    }

    /// <summary>
    /// A paying player plays without ads, so this turns true once any purchase has completed.
    /// Purchases only complete through DDJni.TestCompletePurchase.
    /// </summary>
    public static bool IsNoADs()
    {
        return DDJni.HasPaidPurchase();
    }

    /// <summary>
    /// Test hook: forgets every purchase, recorded call and event, and every listener, as a fresh
    /// install would have it.
    /// </summary>
    public static void TestReset()
    {
        isInited = false;
        DDJni.ResetState();
        DGSta.Events.Clear();
        SDKAdjust.Events.Clear();
        UnityMessenger.ResetState();
    }

    public static class UnityMessenger
    {
        public static event onIabPurchaseFinished eventIabPurchaseFinished;
        public static event OnUnityMessenger eventStartInterstitialDidShow;
        public static event OnUnityMessenger eventStartInterstitialDidClose;

        public static GameObject iapLisener;
        public static bool applicationIsQuitting;

        private static GameObject messengerObject;
        private static readonly List<GameObject> videoLiseners = new List<GameObject>();

        /// <summary>
        /// The object native code addresses by name. It is made on first use and kept across
        /// scene loads; a destroyed one is made again.
        /// </summary>
        public static GameObject gameObject
        {
            get
            {
                if (messengerObject == null)
                {
                    messengerObject = new GameObject("UnityMessenger");
                    messengerObject.AddComponent<UnityMessengerReceiver>();
                    Object.DontDestroyOnLoad(messengerObject);
                }
                return messengerObject;
            }
        }

        public static void AddVideoLisener(GameObject go)
        {
            if (!videoLiseners.Contains(go))
            {
                videoLiseners.Add(go);
            }
        }

        public static void RemoveVideoLisener(GameObject go)
        {
            videoLiseners.Remove(go);
        }

        internal static void SendVideoDismiss(string type)
        {
            foreach (GameObject go in videoLiseners.ToArray())
            {
                if (go != null)
                {
                    go.SendMessage("videoDismiss", type);
                }
            }
        }

        internal static void RaiseIabPurchaseFinished(string sku, string error)
        {
            if (eventIabPurchaseFinished != null)
            {
                eventIabPurchaseFinished(sku, error);
            }
        }

        internal static void RaiseStartInterstitialDidShow(string message)
        {
            if (eventStartInterstitialDidShow != null)
            {
                eventStartInterstitialDidShow(message);
            }
        }

        internal static void RaiseStartInterstitialDidClose(string message)
        {
            if (eventStartInterstitialDidClose != null)
            {
                eventStartInterstitialDidClose(message);
            }
        }

        internal static void ResetState()
        {
            iapLisener = null;
            applicationIsQuitting = false;
            videoLiseners.Clear();
            eventIabPurchaseFinished = null;
            eventStartInterstitialDidShow = null;
            eventStartInterstitialDidClose = null;
        }
    }

    /// <summary>
    /// The component on the messenger object that receives what native code sends and hands it on
    /// to the registered listeners.
    /// </summary>
    public class UnityMessengerReceiver : MonoBehaviour
    {
        private void videoDismiss(string type)
        {
            UnityMessenger.SendVideoDismiss(type);
        }

        private void OnApplicationQuit()
        {
            UnityMessenger.applicationIsQuitting = true;
        }
    }
}
