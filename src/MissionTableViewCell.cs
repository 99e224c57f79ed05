/*
 * Mission row: UpdateData looks up the icon, text and star cost for a 1-based mission number, and
 * OnFinish spends the stars, marks the mission finished and closes the parent Mission dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 任务列表cell
/// </summary>

public class MissionTableViewCell : UITableViewCell
{
    public Image iconImage;
    public Text missionText;
    public Button finishButton;
    public Text starNum;

    private int missionNO;
    private int allStars;
    private int needStar;

    public void UpdateData(int no)
    {
        missionNO = no;
        // Mission numbers start at 1 while the arrays start at 0.
        iconImage.sprite = SaUIMgr.Current.missionIcons[missionNO - 1];
        missionText.text = Global.missionContents[missionNO - 1];
        allStars = PlayerPrefs.GetInt("AllStars");
        needStar = Global.missionNeedStars[missionNO - 1];
        finishButton.interactable = (allStars >= needStar);
        starNum.text = Global.missionNeedStars[missionNO - 1].ToString();
        starNum.color = (allStars >= needStar) ? new Color32(223, 88, 15, 255) : new Color32(255, 255, 255, 255);
    }

    public void OnFinish()
    {
        if (Global.canClickMissionCell)
        {
            // The shared flag allows one claim until Mission's close coroutine sets it back; stars
            // are re-read, e.g. 25 minus a cost of 20 leaves 5.
            Global.canClickMissionCell = false;

            allStars = PlayerPrefs.GetInt("AllStars");
            Global.SetStars(allStars - needStar);
            PlayerPrefs.SetInt("MissionFinish" + missionNO, 1);
            SaUIMgr.Current.RefreshMission(missionNO);
        }

        Mission mission = gameObject.GetComponentInParent<Mission>();
        if (mission != null)
        {
            mission.OnClose();
        }
    }
}
