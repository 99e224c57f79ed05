/*
 * Moves the object's local position through four offsets as its z rotation changes, interpolating
 * linearly within each 90-degree quarter. For example, at 45 degrees it sits halfway between pos0
 * and pos90, at (-0.175, 0.05, 0). Positions are recomputed every frame only while isRotate is
 * true.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
    public
	bool
		isRotate = true;
	public
 	Vector3
		pos0 = new Vector3(0f, 0f, 0f),
		pos90 = new Vector3(-0.35f, 0.1f, 0f),
		pos180 = new Vector3(-0.25f, 0.5f, 0f),
		pos270 = new Vector3(0.2f, 0.4f, 0f);

	void Start ()
	{
		RefreshPosition();
	}
	
	void Update ()
	{
		if (isRotate) {
			RefreshPosition();
		}
	}

	private void RefreshPosition()
	{
		float angle = transform.rotation.eulerAngles.z;
		if (angle >= 0f && angle < 90f) {
			transform.localPosition = Vector3.Lerp(pos0, pos90, angle / 90f);
		} else if (angle >= 90f && angle < 180f) {
			transform.localPosition = Vector3.Lerp(pos90, pos180, (angle - 90f) / 90f);
		} else if (angle >= 180f && angle < 270f) {
			transform.localPosition = Vector3.Lerp(pos180, pos270, (angle - 180f) / 90f);
		} else {
			// Euler z lies in [0, 360), so this branch covers 270 to 360 and blends back to pos0.
			transform.localPosition = Vector3.Lerp(pos270, pos0, (angle - 270f) / 90f);
		}
	}
}
