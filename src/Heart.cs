/*
 * Shows the player's heart count and, when no hearts are left, the recovery countdown instead. The
 * count is redrawn on Hearts refreshUI events while enabled, and the countdown is checked once a
 * second.
 */
using UnityEngine;

public class Heart : MonoBehaviour
{
    public ArtText numText;
    public ArtText timeText;

    private float timer = 0;

    private void OnEnable()
    {
        if (null != SaUIMgr.Current)
        {
            SaUIMgr.Current.refreshUI += RefreshHearts;
        }
    }

    private void OnDisable()
    {
        if (null != SaUIMgr.Current)
        {
            SaUIMgr.Current.refreshUI -= RefreshHearts;
        }
    }

    // Use this for initialization
    void Start()
    {
        this.RefreshHearts(RefreshUIType.Hearts);
		RefreshHeartTime();
    }

    /// <summary>
    /// Other refresh types are ignored.
    /// </summary>
    private void RefreshHearts(RefreshUIType uiType, int animNum = 0)
    {
        if (uiType == RefreshUIType.Hearts)
        {
            numText.text = PlayerPrefs.GetInt("Hearts").ToString();
        }
    }
	
	void Update()
	{
		timer += Time.deltaTime;
		if (timer >= 1f)
		{
			timer = 0;
			RefreshHeartTime();
		}
	}
	
	private void RefreshHeartTime()
	{
		int heart = PlayerPrefs.GetInt("Hearts");
		if (heart > 0)
		{
			timeText.text = string.Empty;
		}
		else
		{
			// At zero hearts the count text is cleared and SaRecovery's seconds are shown as
			// mm:ss, e.g. 125 gives 02:05.
			numText.text = string.Empty;
			int countDown = SaRecovery.Current.GetCountDown();
			string minuteStr = string.Format("{0:D2}", countDown / 60);
			string secondStr = string.Format("{0:D2}", countDown % 60);
			timeText.text = minuteStr + ":" + secondStr;
		}
	}
}
