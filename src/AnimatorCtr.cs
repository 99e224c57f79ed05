/*
 * Plays an Animator in bursts. After delay, Execute enables the animator for duration seconds;
 * then StopExe disables it and schedules the next Execute after interval seconds, so the two
 * methods chain each other through Invoke. Execute records the local scale and rotation so StopExe
 * can restore them if asked, and OnDisable cancels both pending invokes.
 */
using UnityEngine;

public class AnimatorCtr : MonoBehaviour 
{
    public Animator animator;
    public float delay;
    public float duration = 0.3f;
    public float interval = 3;
    public bool resetScaleWhenStop;
    public bool resetRotationWhenStop;

    private Vector3 localScale;
    private Vector3 localEulerAngles;

    private void Awake()
    {
        if (null == animator)
        {
            animator = GetComponent<Animator>();
        }
    }

    private void OnEnable()
    {
        if (null != animator)
        {
            animator.enabled = false;
            Invoke("Execute", delay);
        }
    }

    private void OnDisable()
    {
        if (null != animator)
        {
            // Disabled mid-cycle: StopExe puts the pose back now; the Execute it schedules is
            // cancelled below.
            if (animator.enabled) StopExe();
            animator.enabled = false;
        }

        CancelInvoke("Execute");
        CancelInvoke("StopExe");
    }

    private void Execute()
    {
        if (enabled)
        {
            // The pose is captured at the start of each burst, so a reset returns to that burst's
            // starting pose, not to the pose the object had when enabled.
            localScale = transform.localScale;
            localEulerAngles = transform.localEulerAngles;

            animator.enabled = true;

            Invoke("StopExe", duration);
        }
    }

    private void StopExe()
    {
        animator.enabled = false;
        if (resetScaleWhenStop) transform.localScale = localScale;
        if (resetRotationWhenStop) transform.localEulerAngles = localEulerAngles;

        Invoke("Execute", interval);
    }
}
