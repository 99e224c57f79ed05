/*
 * Makes a UI Image pulse by sweeping its green and blue channels between minColor and maxColor,
 * reversing at each bound. times counts the reversals left, and -1 repeats forever; when it runs
 * out and restore is set, the image goes back to white and the component removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class TintAction : MonoBehaviour
{
	public int times = 6;
	public float tintTime = 0.32f;
    public float minColor = 0.5f;
    public float maxColor = 1f;
	public bool restore = true;

	private float tintSpeed;

    private Image img;

	private void Start()
	{
        img = this.gameObject.GetComponent<Image>();
	    SetTintSpeed();
	}

	public void SetTintSpeed()
	{
	    // Negative because the first sweep runs from max toward min: (0.5 - 1) / 0.32 is about
	    // -1.56 per second. Call it again after changing these fields.
	    tintSpeed = (minColor - maxColor) / tintTime;
	}

	private void Update()
	{
        if (times > 0 || times == -1)
		{
			float value = Mathf.Clamp(img.color.g + Time.deltaTime * tintSpeed, minColor, maxColor);
			// Reaching either bound flips the direction, and only a finite count is decremented.
			if (value >= maxColor || value <= minColor)
			{
				tintSpeed = -tintSpeed;
				if (times > 0)
				{
					times--;
				}
			}

            img.color = new Color(1, value, value, 1f);
        }
		else if (restore)
		{
			img.color = new Color(1, 1, 1, 1f);
			Destroy(this);
		}
    }
}
