/*
 * While this object is enabled, a visible banner is passed to DDJni.ShowAD with false, and on
 * disable it is passed again with true.
 */
using UnityEngine;

public class ADSwitch : MonoBehaviour
{
	DDBannerData bannerData;

	void OnEnable()
	{
		bannerData = DDJni.banner;
		if (bannerData.visible == true) {
			DDJni.ShowAD(false, bannerData.top, bannerData.token, bannerData.tracker);
		}
	}

	void OnDisable()
	{
		if (bannerData.visible == true) {
			DDJni.ShowAD(true, bannerData.top, bannerData.token, bannerData.tracker);
		}
	}
}
