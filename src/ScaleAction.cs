using UnityEngine;

/// <summary>
/// Swings the object's scale between its starting scale and scaleTo times that scale, one way in
/// scaleTime.
/// </summary>
public class ScaleAction : MonoBehaviour
{
    public float scaleTo = 1.2f;
    public float scaleTime = 0.2f;
    public int times = 0;
    public bool restore = true;

    private Vector3 initScale;
    private float progress = 0f;
    private float scaleSpeed;

    void Start()
    {
        initScale = transform.localScale;
        scaleSpeed = 1f / scaleTime;
    }

    void Update()
    {
        // times of -1 swings forever. Otherwise each end of the swing reached uses up one.
        if (times > 0 || times == -1)
        {
            progress = Mathf.Clamp(progress + Time.deltaTime * scaleSpeed, 0f, 1f);
            if (progress >= 1f || progress <= 0f)
            {
                scaleSpeed = -scaleSpeed;
                if (times > 0)
                {
                    times--;
                }
            }
            transform.localScale = initScale * (1f + (scaleTo - 1f) * progress);
        }
        else if (restore)
        {
            // When stopped, restore snaps back to the starting scale and the next swing grows first.
            progress = 0f;
            scaleSpeed = Mathf.Abs(scaleSpeed);
            if (transform.localScale != initScale)
            {
                transform.localScale = initScale;
            }
        }
    }
}
