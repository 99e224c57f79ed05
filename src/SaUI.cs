/*
 * ButtonState applies stored normal, pressed and disabled sprites to a Button. SaUI wraps the
 * handheld activity spinner and converts a RectTransform to a screen rectangle through the main
 * camera.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct ButtonState
{
	public Sprite normalSprite;
	public Sprite pressedSprite;
	public Sprite disabledSprite;

	public void SetButtonState(Button button)
	{
		var spriteState = new SpriteState();
		spriteState.pressedSprite = pressedSprite;
		spriteState.disabledSprite = disabledSprite;
		button.spriteState = spriteState;

		// The button's target graphic must be an Image, or this cast throws.
		var image = (Image)button.targetGraphic;
		image.sprite = normalSprite;
		image.SetNativeSize ();
	}
}

public class SaUI {
	public static void StartActivityIndicator()
	{
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
		Handheld.StartActivityIndicator();
	}
	
	public static void StopActivityIndicator()
	{
		Handheld.StopActivityIndicator();
	}
	
	public static Rect ToScreenRect(RectTransform rcTrans) {
		Vector3[] worldCorners = new Vector3[4];
		rcTrans.GetWorldCorners(worldCorners);
		
		// GetWorldCorners fills corners in the order bottom-left, top-left, top-right,
		// bottom-right, so index 1 is top-left and index 3 is bottom-right.
		Vector3 topLeft = Camera.main.WorldToScreenPoint(worldCorners[1]);
		Vector3 bottomRight = Camera.main.WorldToScreenPoint(worldCorners[3]);
		// Screen y grows upward, so height is top minus bottom, and the rectangle's y is its top
		// edge.
		return new Rect(topLeft.x, topLeft.y, bottomRight.x - topLeft.x, topLeft.y - bottomRight.y);				
	}
}
