/*
 * Cycles a Segment's colour on a timer. It uses the FadeAction on the same object around each
 * change.
 */
using UnityEngine;

public class Discolor : MonoBehaviour {
	const float showTime = 1.5f;
	const float fadeTime = 0.75f;

	public int colorNO = 1;

	private Segment segScript;
	private FadeAction fadeScript;
	private float interval = 0.0f;
	private float timer = 0.0f;

	// Use this for initialization
	void Start () {
		segScript = GetComponent<Segment>();
		segScript.SetColor(colorNO);

		fadeScript = GetComponent<FadeAction>();
		fadeScript.fadeTime = fadeTime;
		fadeScript.minOpacity = 0.0f;
		fadeScript.SetFadeSpeed();

		interval = showTime + fadeTime;
	}
	
	// Update is called once per frame
	void Update () {
		if (segScript != null)
		{
			timer += Time.deltaTime;
			if (timer >= fadeTime && fadeScript.fading)
			{
				fadeScript.fading = false;
			}

			if (timer >= interval - fadeTime && !fadeScript.fading)
			{
				fadeScript.fading = true;
			}

			if (timer >= interval)
			{
				timer = 0.0f;
				if (interval < 3.0f)
				{
					interval = 3.0f;
				}

				// Wraps through 1..Length. With four sprites, 4 becomes 1 and 2 becomes 3.
				colorNO = colorNO % segScript.ballSprites.Length + 1;
				segScript.SetColor(colorNO);
			}

		}
	}
}
