/*
 * A tapped guide hint that opens the mission panel with false and then removes itself.
 */
using UnityEngine;

public class GuideMission1 : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    public void OnFinger()
    {
        SaUIMgr.Current.PlayButtonSound();

        SaUIMgr.Current.ShowMission(false);

        GameObject.Destroy(gameObject);
    }
}
