using UnityEngine;
using static Platform;
using UnityEngine.UI;

/// <summary>
/// Tutorial finger placed over a map level button. guideLevel must be set before Start runs.
/// </summary>
public class GuideLevel : MonoBehaviour
{
	[HideInInspector]
	public int guideLevel = 1;

	// Use this for initialization
	void Start ()
    {
		Transform up = transform.Find("button1");
		// The map button is looked up by name. For example, level 5 gives fg_button5 under map1.
		string name = string.Format("Canvas/mapPanel/content/map1/fg_button{0}", guideLevel);
		up.position = GameObject.Find(name).transform.position;
		
		up.Find("no").GetComponent<ArtText>().mText = guideLevel.ToString();
	}
	
	public void OnFinger()
	{
		SaUIMgr.Current.PlayButtonSound();
		
		// Tapping selects the guided level, opens its pre-level dialog and removes the hint.
		Global.levelNO = guideLevel;
		SaUIMgr.Current.ShowTarget();
		
		GameObject.Destroy(gameObject);
	}
}
