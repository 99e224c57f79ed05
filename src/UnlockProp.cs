/*
 * Popup that plays the click sound, runs the optional close callback, then destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UnlockProp : MonoBehaviour
{
	public SaUIMgr.OnClosePopBox callback;

	private void Start()
	{
		
	}

	public void OnClose()
	{
		SaUIMgr.Current.PlayButtonSound();

		if (callback != null)
		{
			callback();
		}
		
		Destroy(this.gameObject);
	}
}
