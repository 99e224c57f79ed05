/*
 * Turns input into moves for the Ball on the same object and reacts to its death. The W, A and D
 * keys call Jump in every mode. In single mode outside the guide, a first tap or click also hides
 * the hint, starts timing and jumps, and dragging moves the ball sideways. Jump routes through
 * SingleManager or GameManager according to isSingle and isGuide; in the guide it accepts only the
 * expected direction, with a cooldown. On death the ball respawns after two seconds in the guide,
 * ends the game in single mode, or loads the end scene otherwise.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour
{
    private Ball ballScript;
    private float touchCD;

    void Awake()
    {
        // Fetched in Awake so it is set before OnEnable subscribes to OnDead.
        ballScript = gameObject.GetComponent<Ball>();
        ballScript.isPlayer = true;
        if (!Global.isSingle)
        {
            string name = PlayerPrefs.GetString("PlayerName", "player");
            ballScript.SetName(name);
            // The global initial life is used once: this ball takes it and the global resets to 1
            // for later spawns.
            ballScript.data.initLife = Global.playerInitLife;
            Global.playerInitLife = 1;
            TextMesh nameTM = transform.Find("name").GetComponent<TextMesh>();
            nameTM.color = Color.yellow;
            TextMesh lifeTM = transform.Find("life").GetComponent<TextMesh>();
            lifeTM.color = Color.yellow;
        }
    }

    void Start()
    {
    }

    void Update()
    {
        bool single = Global.isSingle && !Global.isGuide;
        // Blocks all input once a single game is over, while ball touch is disabled, or after the
        // ball has no life left.
        if ((single && SingleManager.Instance.isGameOver) || !Global.canTouchBall || ballScript.GetLife() <= 0)
        {
            return;
        }
        // The guide cooldown counts down only while in the guide.
        if (Global.isGuide && touchCD > 0)
        {
            touchCD -= Time.deltaTime;
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            // JumpUp is called directly on the ball, so this second action skips Jump's checks.
            Jump(0);
            ballScript.JumpUp();
        }
        if (Input.GetKeyDown(KeyCode.A))
        {
            // A sideways key first tries Jump(0). In the guide that only passes when guideJumpDir
            // is 0, so the sideways jump must match guideJumpDir on its own.
            Jump(0);
            Jump(-1);
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            Jump(0);
            Jump(1);
        }

        if (!single)
        {
            return;
        }
        if (SingleManager.Instance.isEditor)
        {
            if (Input.GetMouseButtonDown(0))
            {
                SingleManager.Instance.HideHint();
                SingleManager.Instance.MoveDeadline();
                SingleManager.Instance.StartTiming();
                ballScript.Jump(0);
            }
            // While the mouse button is held, the Mouse X axis times deltaTime times 15 shifts the
            // ball along its local x.
            if (Input.GetMouseButton(0))
            {
                float x = Input.GetAxis("Mouse X") * Time.deltaTime * 15;
                transform.Translate(x, 0, 0);
            }
        }
        else
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    SingleManager.Instance.HideHint();
                    SingleManager.Instance.MoveDeadline();
                    SingleManager.Instance.StartTiming();
                    ballScript.Jump(0);
                }
            }
            if (Input.touchCount > 0)
            {
                // Dragging moves the ball only after timing has started.
                if (Input.GetTouch(0).phase == TouchPhase.Moved && SingleManager.Instance.timing)
                {
                    Touch touch = Input.GetTouch(0);
                    float speedScale = 1;
                    // Scales the touch delta to this frame's length; a zero touch deltaTime falls
                    // back to 3. Example: 20 px of drag at scale 1 gives 20 × 0.008 = 0.16 units.
                    // Vector3.Lerp clamps t to 1, so at 60 fps or slower, Time.deltaTime × 60
                    // applies the whole step.
                    if (touch.deltaTime > 0)
                    {
                        speedScale = Time.deltaTime / touch.deltaTime;
                    }
                    else
                    {
                        speedScale = 3;
                    }
                    float speed = 0.008f * speedScale;
                    Vector3 pos = transform.position + new Vector3(touch.deltaPosition.x * speed, 0, 0);
                    transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * 60);
                }
            }
        }
    }

    private void Jump(int direction)
    {
        if (!Global.canTouchBall || ballScript.GetLife() <= 0)
        {
            return;
        }
        if (Global.isSingle && !Global.isGuide)
        {
            if (!SingleManager.Instance.isGameOver)
            {
                // In single mode only sideways jumps play the jump sound; the GameManager path
                // plays it for every accepted jump.
                if (direction != 0)
                {
                    SingleManager.Instance.PlayJumpSound();
                }
                SingleManager.Instance.HideHint();
                SingleManager.Instance.MoveDeadline();
                SingleManager.Instance.StartTiming();
                ballScript.Jump(direction);
            }
        }
        else
        {
            // Outside the guide any direction passes. In the guide only guideJumpDir passes, and
            // only after the cooldown and while guideIndex is below 5.
            if (!Global.isGuide ||
                (Global.guideJumpDir == direction && touchCD <= 0 && Global.guideIndex < 5))
            {
                GameManager.Instance.PlayJumpSound();
                GameManager.Instance.HideHint();
                GameManager.Instance.ShowFinger(false);
                ballScript.Jump(direction);
                if (Global.isGuide)
                {
                    // Guide steps 2 and 3 add a 0.5 s cooldown between taps; every other guide
                    // step sets ballMinSpeedY to -20 instead.
                    if (Global.guideIndex >= 2 && Global.guideIndex <= 3)
                    {
                        touchCD = 0.5f;
                    }
                    else
                    {
                        Global.ballMinSpeedY = -20;
                    }
                }
            }
        }
    }

    void OnEnable()
    {
        ballScript.OnDead += OnBallDead;
    }

    void OnDisable()
    {
        ballScript.OnDead -= OnBallDead;
    }

    private void OnBallDead()
    {
        if (Global.isGuide)
        {
            GameManager.Instance.PlayLoseSound();
            // In the guide the ball is hidden with a clear colour rather than deactivated, so the
            // coroutine can restore it.
            gameObject.GetComponent<SpriteRenderer>().color = Color.clear;
            StartCoroutine(_BallReturn());
        }
        else if (Global.isSingle)
        {
            SingleManager.Instance.PlayDeadSound();
            SingleManager.Instance.DoGameOver(0, false);
        }
        else
        {
            GameManager.Instance.PlayLoseSound();
            gameObject.SetActive(false);
            SceneMgr.Instance.LoadScene("end", 2);
        }
    }

    private void BallReturn()
    {
        // Clears the ball's state, gives it 1 life, makes it visible again and moves it to
        // Global.ballMinY, keeping x and z.
        ballScript.state = Ball.BallState.None;
        ballScript.SetLife(1);
        gameObject.GetComponent<SpriteRenderer>().color = Color.white;
        transform.position = new Vector3(transform.position.x, Global.ballMinY, transform.position.z);
    }

    private IEnumerator _BallReturn()
    {
        yield return new WaitForSeconds(2);
        BallReturn();
    }
}
