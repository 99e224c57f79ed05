/*
 * Shows the player's total stars and, while any open, unfinished mission's star requirement is
 * met, turns on the tint and makes the button swing and scale. It listens to refreshUI only while
 * enabled and reacts only to star refreshes; Start does the first draw.
 */
using UnityEngine;

public class Star : MonoBehaviour {
    public GameObject tintGO;
    public ArtText numText;
    public SwingAction buttonSwing;

    private void OnEnable() {
        if (null != SaUIMgr.Current) {
            SaUIMgr.Current.refreshUI += RefreshStar;
        }
    }

    private void OnDisable() {
        if (null != SaUIMgr.Current) {
            SaUIMgr.Current.refreshUI -= RefreshStar;
        }
    }

    void Start() {
        RefreshStar(RefreshUIType.Stars);
    }

    void RefreshStar(RefreshUIType uiType, int animNum = 0) {
        if (uiType == RefreshUIType.Stars) {
            int playerStars = PlayerPrefs.GetInt("AllStars");
            numText.text = playerStars.ToString();
			
            bool canGetMission = false;
            // Missions are numbered from 1, so mission i's requirement sits at missionNeedStars[i
            // − 1]. The scan stops at the first one that can be claimed.
            for (int i = 1; i <= Global.missionContents.Length; ++i) {
                if (PlayerPrefs.GetInt("MissionOpen" + i) == 1 && PlayerPrefs.GetInt("MissionFinish" + i) == 0) {
                    int needStar = Global.missionNeedStars[i - 1];
                    if (playerStars >= needStar) {
                        canGetMission = true;
                        break;
                    }
                }
            }
            // For SwingAction, −1 means swing without end and 0 means stop and return to the start
            // angle.
            buttonSwing.count = canGetMission ? -1 : 0;
            tintGO.SetActive(canGetMission);
            // This expects a ScaleAction component on the same object.
            gameObject.GetComponent<ScaleAction>().times = (canGetMission ? -1 : 0);
        }
    }
}
