using UnityEngine;

/// <summary>
/// A ball's motion and timers. A jump sets the upward speed to Ball.initSpeedY; a sideways jump
/// also moves the ball at Ball.initSpeedX for Ball.jumpTime, the length of one hop, so it lands one
/// hop to the side. Gravity pulls the speed down to Global.ballMinSpeedY at most.
/// </summary>
public class BallData
{
    public int life;
    public int initLife = 1;

    public float speedX;
    public float speedY;
    /// <summary>
    /// Seconds of sideways movement left.
    /// </summary>
    public float timeX;

    public float superTime;
    public float speedTime;

    public void Jump(int direction)
    {
        speedY = Ball.initSpeedY;
        speedX = direction * Ball.initSpeedX;
        timeX = (direction != 0) ? Ball.jumpTime : 0;
    }

    public void Update(float dt)
    {
        speedY = Mathf.Max(speedY - Ball.gravity * dt, Global.ballMinSpeedY);

        if (timeX > 0)
        {
            timeX -= dt;
            if (timeX <= 0)
            {
                timeX = 0;
                speedX = 0;
            }
        }

        if (superTime > 0)
        {
            superTime = Mathf.Max(superTime - dt, 0);
        }
        if (speedTime > 0)
        {
            speedTime = Mathf.Max(speedTime - dt, 0);
        }
    }
}
