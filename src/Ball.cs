/*
 * Drives one ball. Awake caches child displays and sibling components. Start places and colors the
 * ball through ResetBall, then registers it with the single-player or multiplayer manager. Update
 * advances BallData motion only while the state is Fly. Trigger callbacks act on the other
 * collider's layer, leading to color changes, pickups, teleports or damage. Every life change goes
 * through SetLife, which clamps at zero and grants brief invulnerability on a partial loss; at
 * zero it marks the ball Dead, raises OnDead and spawns fragments. isPlayer gates sounds, end
 * counts, spawn placement and trail effects, so it must be set before Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class Ball : MonoBehaviour {

    public enum  BallState
    {
        None,
        Fly,
        Dead,
        Hold
    }

    public const float gravity = 30;
    public const float initSpeedX = 5;
    /// <summary>
    /// Seconds of super state given on each multiplayer reset; lifeSuperTime is the super granted
    /// after a life loss that leaves the ball alive.
    /// </summary>
    public const float initSuperTime = 1;
    public const float lifeSuperTime = 0.5f;
    public const float propSuperTime = 5;
    /// <summary>
    /// Static, so SetSpeed on any ball changes the jump speed and jumpTime for every ball.
    /// </summary>
    public static float initSpeedY = 3;
    /// <summary>
    /// 2v/g is the time a throw at speed v takes to return to its start height under this gravity;
    /// with the defaults, 2 * 3 / 30 = 0.2 seconds.
    /// </summary>
    public static float jumpTime = 2 * initSpeedY / gravity;
    public BallData data;
    public GameObject deadBallPrefab;

    [HideInInspector]
    public GameObject ballhaloGO; //护体光环
    FadeAction ballhaloFade;
    /// <summary>
    /// Counted down in Update; the halo fades during its last 2 seconds and is hidden at zero.
    /// </summary>
    float haloTime = 0;

    GameObject superGO;
    FadeAction superFade;
    public GameObject[] bulletPrefabs;

    [HideInInspector]
    public int carryBallColor;
    [HideInInspector]
    public int carryKeyColor;
    /// <summary>
    /// Hits absorbed before life is touched; each absorbed hit costs one shield and grants 0.8
    /// seconds of super.
    /// </summary>
    int shields;
    /// <summary>
    /// While positive, Update returns early, so movement, border checks and every overlay timer
    /// pause.
    /// </summary>
    float freezeTime = 0;

    Segment segScript;
    BallDots dotsScript;
    BallAnimation animScript;
    TextMesh nameText;
    TextMesh lifeText;
    /// <summary>
    /// World-space collider radius, recomputed on each reset from the local x scale and used for
    /// the border check.
    /// </summary>
    float colliderRadius;

    GameObject trailGO;
    GameObject particleGO;
    ParticleSystem particleSys;
    GameObject speedGO;
    FadeAction speedFade;

    Transform m_transform;
    /// <summary>
    /// 1 normally and -1 while inside a Reverse prop; it multiplies the direction passed to Jump.
    /// </summary>
    int jumpFactor = 1;

    void Awake()
    {
        m_transform = transform;
        data = new BallData();
        segScript = gameObject.GetComponent<Segment>();
        dotsScript = gameObject.GetComponent<BallDots>();
        animScript = gameObject.GetComponent<BallAnimation>();
        nameText = m_transform.Find("name").GetComponent<TextMesh>();
        lifeText = m_transform.Find("life").GetComponent<TextMesh>();
        ballhaloGO = m_transform.Find("ballhalo").gameObject;
        ballhaloFade = ballhaloGO.GetComponent<FadeAction>();
        // Overlays start hidden; Update hides each one again once its timer has run out.
        ballhaloGO.SetActive(false);
        superGO = m_transform.Find("super").gameObject;
        superFade = superGO.GetComponent<FadeAction>();
        superGO.SetActive(false);
        speedGO = m_transform.Find("speed").gameObject;
        speedFade = speedGO.GetComponent<FadeAction>();
        speedGO.SetActive(false);
        SetShield(Global.shieldNum);
    }

    // Use this for initialization
    void Start () {
        // ResetBall reads isPlayer, so whoever creates the ball must set it before the first
        // frame.
        ResetBall();
        if (!Global.isGuide)
        {
            if (Global.isSingle)
                SingleManager.Instance.ballList.Add(gameObject);
            else
                GameManager.Instance.ballList.Add(gameObject);
        }
	}

    /**********************
     * 小球初始化一些值 *
    ***********************/
    public void ResetBall()
    {
        // None keeps Update from moving the ball until Jump switches it to Fly.
        state = BallState.None;
        data.timeX = 0;
        data.speedX = 0;
        data.speedY = 0;
        colliderRadius = gameObject.GetComponent<CircleCollider2D>().radius * m_transform.localScale.x;
        if (isPlayer && trailGO == null)
        {
            //轨迹小球
            int roleNO = PlayerPrefs.GetInt("CurSkin");
            // Trail and particle objects are created once, and only for the player; SetColor
            // skips them on other balls.
            trailGO = Instantiate(Resources.Load("trail")) as GameObject;
            // Skin 0 uses the trail; any other skin uses the particle effect with the texture
            // particles/tw followed by the skin number.
            trailGO.SetActive(roleNO == 0);
            trailGO.transform.SetParent(transform);
           //粒子
            particleGO = Instantiate(Resources.Load("particle")) as GameObject;
            particleGO.SetActive(roleNO > 0);
            particleGO.transform.SetParent(transform);
            particleSys = particleGO.GetComponent<ParticleSystem>();
            particleSys.GetComponent<Renderer>().material.mainTexture = Resources.Load("particles/tw" + roleNO, typeof(Texture)) as Texture;
        }

        if (Global.isGuide)
        {
            SetColor(3);
            m_transform.position = Vector3.zero;
            dotsScript.SetNum(0);
        }
        else if (Global.isSingle)
        {
            SetColor(SingleManager.Instance.GetLevelData().ballColor);
            dotsScript.SetNum(0);
            float recordY = PlayerPrefs.GetFloat("LevelRecordY" + Global.levelNO);
            float initY = SingleManager.Instance.GetLevelData().ballY;
            // loadRecordY chooses the saved record height over the level's start height, and it is
            // cleared here so the next reset uses the start height again.
            m_transform.position = new Vector3(0, Global.loadRecordY ? recordY : initY, 0);
            Global.loadRecordY = false;
        }
        else
        {
            SetColor(GetOtherColor(0));
            SetSuper(initSuperTime);

            int initPosIndex = 0;
            // Non-player balls keep their current position; only the player is moved to a spawn
            // point.
            if (isPlayer)
            {
                if (Global.diffNO == 0)
                {
                    // On difficulty 0, color 1 spawns at row 2 or 3 and color 3 at row 0 or 1,
                    // because the integer Random.Range excludes its upper bound; any other color
                    // keeps row 0.
                    if (segScript.color == 1)
                        initPosIndex = Random.Range(2, 4);
                    else if (segScript.color == 3)
                        initPosIndex = Random.Range(0, 2);
                }
                else
                {
                    initPosIndex = Random.Range(0, Global.ballInitPos.GetLength(0));
                }
                // Spawn table entries are in hundredths of a unit, so 150 becomes 1.5.
                float initX = Global.ballInitPos[initPosIndex, 0] * 0.01f;
                float initY = Global.ballInitPos[initPosIndex, 1] * 0.01f;
                m_transform.position = new Vector3(initX, initY, 0f);
            }
        }
        // SetLife compares against the old life, so resetting from a higher life also grants
        // lifeSuperTime and plays the injury sound.
        SetLife(data.initLife);
    }

    public void SetSpeed(float speed)
    {
        initSpeedY = speed;
        // With speed 6, jumpTime becomes 2 * 6 / 30 = 0.4 seconds for all balls.
        jumpTime = 2 * initSpeedY / gravity;
    }

     //随机获取颜色
    private int GetOtherColor(int curColor)
    {
        // Builds the palette for the current difficulty, drops curColor if it is present, and
        // picks uniformly from the rest. On difficulty 0 with curColor 1 the result is always 3;
        // curColor 0 is in no palette, so nothing is removed.
        List<int> colorList = new List<int>();
        if (Global.diffNO == 0)
        {
            colorList.Add(1);
            colorList.Add(3);
        }
        else
        {
            colorList.Add(1);
            colorList.Add(2);
            colorList.Add(3);
        }
        for (int i = 0; i < colorList.Count; i++)
        {
            if (colorList[i] == curColor)
            {
                colorList.RemoveAt(i);
                break;
            }
        }
        return colorList[Random.Range(0, colorList.Count)];
    }

    public void SetColor(int value)
    {
        segScript.SetColor(value);
        // Orbit dots are recolored only outside single-player mode, matching SetLife, which
        // updates their count only there.
        if (!Global.isSingle)
        {
            dotsScript.SetColor(value);
        }
        animScript.SetColor(value);
        int roleNO = PlayerPrefs.GetInt("CurSkin");
        // Re-reads the current skin on every call, so a skin change takes effect on the next color
        // change.
        if (trailGO != null) trailGO.SetActive(roleNO == 0);
        if (particleGO != null) particleGO.SetActive(roleNO > 0);
        if (particleSys != null)
        {
            particleSys.GetComponent<Renderer>().material.mainTexture = Resources.Load("particles/tw" + roleNO, typeof(Texture)) as Texture;
            // The colorData row for value supplies the RGB, and alpha is fixed at 192 of 255.
            particleSys.startColor = new Color32((byte)Global.colorData[value, 0], (byte)Global.colorData[value, 1], (byte)Global.colorData[value, 2], 192);
        }
    }

    public void JumpUp()
    {
        if (state != BallState.Fly) return;
        // Ignored unless flying, and it adds to the vertical speed rather than replacing it.
        data.speedY += 5;
    }

  /********************************
     * 小球跳动、球跳到边界相关 *
    *********************************/
    void Update()
    {
        if(freezeTime > 0)
        {
            freezeTime -= Time.deltaTime;
            return;
        }
        if (state == BallState.Fly)
        {
            // data.Update runs first, so the translation uses the speeds it leaves behind.
            data.Update(Time.deltaTime);
            m_transform.Translate(data.speedX * Time.deltaTime, data.speedY * Time.deltaTime, 0);
        }

        if(Global.isGuide)
        {
            // In the guide the ball cannot fall below ballMinY; it rests there with zero vertical
            // speed.
            if (m_transform.position.y < Global.ballMinY)
            {
                m_transform.position = new Vector3(m_transform.position.x, Global.ballMinY, m_transform.position.z);
                data.speedY = 0;
            }
            // Once the ball has come to rest during guide steps up to 3, the finger hint is shown.
            if (Global.guideIndex <= 3 && Mathf.Approximately(data.speedX, 0) && Mathf.Approximately(data.speedY, 0))
            {
                GameManager.Instance.ShowFinger(true);
            }
        }

        if (Global.IsExceedBorder(m_transform.position, colliderRadius))
        {
            // Leaving the play area is fatal regardless of shields or super.
            SetLife0();
        }

        if(data.superTime > 0)
        {
            // The super overlay fades during its last 2 seconds; once it expires, SetNormal hides
            // it and zeroes superTime.
            superFade.fading = (data.superTime <= 2);
        }
        else if(superGO.activeSelf)
        {
            superFade.fading = false;
            SetNormal();
        }

        if (data.speedTime > 0)
        {
            speedFade.fading = (data.speedTime <= 2);
        }
        else if (speedGO.activeSelf)
        {
            speedFade.fading = false;
            speedGO.SetActive(false);
        }

        if (haloTime > 0)
        {
            haloTime -= Time.deltaTime;
            ballhaloFade.fading = (haloTime <= 2);
        }
        else if (ballhaloGO.activeSelf)
        {
            ballhaloFade.fading = false;
            ballhaloGO.SetActive(false);
        }
    }

     //碰撞检测障碍
    void OnTriggerEnter2D(Collider2D other)
    {
        // Triggers are ignored while the state is None or Dead, for example after a reset or a
        // teleport until the next Jump.
        if (state != BallState.Fly && state != BallState.Hold) return;

        int layer = other.gameObject.layer; //所在层

        if (layer == LayerMask.NameToLayer("border"))
        {
            //横着的黑色区域
            if (other.gameObject.tag == "Border0")
            {
                // A Border0 floor holds the ball 0.45 above the border's y with vertical speed
                // cleared; any other border kills it.
                state = BallState.Hold;
                m_transform.position = new Vector3(m_transform.position.x, other.gameObject.transform.position.y + 0.45f, m_transform.position.z);
                data.speedY = 0;
            }
            else
            {
                SetLife0();
            }
        }

        else if (layer == LayerMask.NameToLayer("arrow"))
        {
            Destroy(other.gameObject); //障碍箭头
        }

        else if (layer == LayerMask.NameToLayer("diamond"))
        {
            //收集得分点
            if (Global.isSingle && !Global.isGuide)
            {
                //单机
                PlayPropSound();
                // Single-player hands the pickup to SingleManager; the guide and multiplayer
                // handle it inline below.
                SingleManager.Instance.CollectProp(other.gameObject, false);
            }
            else
            {
                //多机
                PlayScoreSound();
                Obstacle obs = other.GetComponentInParent<Obstacle>();
                if (obs != null) obs.check = true;
                // The collider is disabled at once, so the same diamond cannot be counted again
                // during its one-second fade before it is destroyed.
                other.GetComponent<CircleCollider2D>().enabled = false;
                GameObject numGO = other.transform.Find("num").gameObject;
                if (numGO) numGO.SetActive(true);
                ScaleAction scale = other.GetComponent<ScaleAction>();
                if (scale != null) scale.times = 1;
                FadeAction fade = other.GetComponent<FadeAction>();
                if (fade != null) fade.fading = true;
                SetLife(data.life + 1);
                Destroy(other.gameObject, 1);
                // Each diamond is worth one life; in the guide it advances the tutorial instead of
                // the end count.
                if (Global.isGuide)
                {
                    //指导
                    GameManager.Instance.DoGuide();
                }
                else
                {
                    //访问结尾计数
                    AddEndCount(1);
                }
            }
        }

        else if (layer == LayerMask.NameToLayer("bucket"))
        {
            //穿越光圈
            Segment seg = other.GetComponent<Segment>();
            // A bucket carrying a Segment sets that exact color; otherwise the ball gets a random
            // color different from its current one.
            if (seg != null)
            {
                SetColor(seg.color);
            }
            else
            {
                int curColor = segScript.color;
                SetColor(GetOtherColor(curColor));
            }
            //穿越颜色光圈
            if (Global.isSingle)
                SingleManager.Instance.RemoveProp(other.gameObject, true);
            else
                GameManager.Instance.RecycleBucket(other.gameObject);
            PlayPropSound();
            //访问结尾计数
            AddEndCount(2);
        }

        else if (layer == LayerMask.NameToLayer("obstacle"))
        {
            //受击障碍碰撞
            if (IsSuper())
            {
                // While super, any obstacle hit just sets super time to 0.5 seconds, which can
                // shorten or extend the current protection.
                SetSuper(0.5f);
            }
            else
            {
                Segment seg = other.gameObject.GetComponent<Segment>();
                if (seg != null)
                {
                    // Colored obstacles hurt only when their color differs from the ball's;
                    // uncolored ones need Global.IsCollideCircle to confirm the overlap.
                    if (seg.color != segScript.color)
                    {
                        CollideObstacle(other);
                    }
                }
                else if (Global.IsCollideCircle(m_transform, other))
                {
                    CollideObstacle(other);
                }
            }
        }

        else if (layer == LayerMask.NameToLayer("checkline"))
        {
            // Starts the RunAction found on the line or its parents, then removes the line as a
            // prop.
            RunAction run = other.GetComponentInParent<RunAction>();
            if (run != null)
            {
                run.Run();
            }
            SingleManager.Instance.RemoveProp(other.gameObject, false);
        }
        else if (layer == LayerMask.NameToLayer("speed"))
        {
            //启动球跳动高度
            SpeedChange spe = other.GetComponent<SpeedChange>();
            if (spe != null)
            {
                SetSpeed(spe.speed);
            }
        }
        else if (layer == LayerMask.NameToLayer("prop") && Global.isSingle)
        {
            if (other.gameObject.CompareTag("GoldCoin"))
            {
                PlayEatCoinSound();
                int playerCoin = PlayerPrefs.GetInt("PlayerCoin");
                // Reads the stored coin count, increments it and writes it back through
                // Global.SetCoin; eatCoins counts each coin taken.
                Global.SetCoin(++playerCoin, 0, true);
                Global.eatCoins++;
                SingleManager.Instance.CollectProp(other.gameObject, false);
            }
            else if (other.gameObject.CompareTag("MoonStone"))
            {
                PlayPropSound();
                SingleManager.Instance.CollectProp(other.gameObject, false);
            }
            else if (other.gameObject.CompareTag("Crystal")) 
            {
                PlayPropSound();
                SingleManager.Instance.CollectProp(other.gameObject, false);
            }
            else if (other.gameObject.CompareTag("Gateway"))
            {//传送门
                PlayPropSound();
                Gateway gw = other.GetComponent<Gateway>();
                if (gw != null)
                {
                    // The collider is switched off around the move, and state None stops flight
                    // until the next Jump; destPos is relative to the gateway's root object.
                    gameObject.GetComponent<CircleCollider2D>().enabled = false;
                    m_transform.position = gw.destPos + Global.GetRootGO(other.gameObject).transform.position;
                    state = BallState.None;
                    gameObject.GetComponent<CircleCollider2D>().enabled = true;
                }
                SingleManager.Instance.RemoveProp(other.gameObject, true);
            }
            else if (other.gameObject.CompareTag("Linker"))
            { //连接器
                PlayPropSound();
                Linker lk = other.GetComponent<Linker>();
                if (lk != null)
                {
                    // Hides every old line and shows every new line of the linker before the prop
                    // is removed.
                    for (int i = 0; i < lk.oldLines.Length; i++)
                    {
                        lk.oldLines[i].SetActive(false);
                    }
                    for (int i = 0; i < lk.newLines.Length; i++)
                    {
                        lk.newLines[i].SetActive(true);
                    }
                }
                SingleManager.Instance.RemoveProp(other.gameObject, true);
            }
            else if (other.gameObject.CompareTag("Reverse"))
            { //颠倒
                // Directions stay inverted until OnTriggerExit2D sees the Reverse prop left.
                jumpFactor = -1;
            }
            else if (other.gameObject.CompareTag("Finish"))
            {
                SingleManager.Instance.DoGameOver(3, false);
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Exits are handled only while flying, so leaving a Reverse prop while held does not
        // restore jumpFactor.
        if (state != BallState.Fly) return;

        int layer = other.gameObject.layer;

        if(Global.isSingle && layer == LayerMask.NameToLayer("prop") && other.gameObject.CompareTag("Reverse"))
        { //颠倒可逆
            jumpFactor = 1;
        }

        // A collider left while not super is checked again with IsCollideCircle and passed to
        // CollideObstacle if it still overlaps.
        if(!IsSuper() && Global.IsCollideCircle(m_transform, other))
        {
            CollideObstacle(other);
        }
    }

    void CollideObstacle(Collider2D other)
    {
        // The guide kills outright. If the obstacle's root has an active child named d, the hit is
        // fatal unless a shield absorbs it.
        GameObject loopGO = Global.GetRootGO(other.gameObject);
        if (Global.isGuide)
        {
            SetLife0();
            return;
        }
        GameObject go = Global.GetChildByName(loopGO, "d");
        if (go != null && go.activeSelf)
        {
            if (shields > 0)
            {
                SetShield(shields - 1);
                SetSuper(0.8f);
            }
            else
            {
                SetLife0();
            }
            return;
        }
        if (shields > 0)
        {
            SetShield(shields - 1);
            SetSuper(0.8f);
        }
        else
        {
            // Otherwise the ball loses half its life, at least 2, using integer division: life 10
            // goes to 5, life 3 to 1, and life 1 to -1, which SetLife clamps to 0 and kills.
            int newLife = data.life - Mathf.Max(data.life / 2, 2);
            SetLife(newLife);
        }
    }

    //访问结尾计数
    private void AddEndCount(int endIndex)
    {
        // Only the player's pickups advance Global.endCount; above, index 1 is used for diamonds
        // and index 2 for buckets.
        if (isPlayer) Global.endCount[endIndex] ++;
    }

    //分数或道具
    private void PlayScoreSound()
    {
        // Sounds play only for the player ball; single-player outside the guide routes to
        // SingleManager, and everything else to GameManager.
        if (!isPlayer) return;

        if(Global.isSingle && !Global.isGuide)
            SingleManager.Instance.PlayScoreSound();
        else
            GameManager.Instance.PlayScoreSound();
    }

    private void PlayPropSound()
    {
        if (!isPlayer) return;

        if (Global.isSingle && !Global.isGuide)
            SingleManager.Instance.PlayPropSound();
        else
            GameManager.Instance.PlayPropSound();
    }

    private void PlayEatCoinSound()
    {
        if (!isPlayer) return;

        // Coin sounds play only in single-player outside the guide.
        if (Global.isSingle && !Global.isGuide)
            SingleManager.Instance.PlayEatCoinSound();
    }

    public void PlayKillSound()
    {
        if (!isPlayer) return;

        if (Global.isSingle && !Global.isGuide)
            SingleManager.Instance.PlayKillSound();
        else
            GameManager.Instance.PlayKillSound();
    }

    private void PlayInjureSound()
    {
        if (!isPlayer) return;

        if (Global.isSingle && !Global.isGuide)
            SingleManager.Instance.PlayInjureSound();
        else
            GameManager.Instance.PlayInjureSound();
    }

    public void SetLife0()
    {
        StartCoroutine(DelaySetLife0());
    }

    IEnumerator DelaySetLife0()
    {
        // WaitForSeconds(0) still yields, so SetLife(0) runs on a later frame rather than inside
        // the trigger or Update that asked for it.
        yield return new WaitForSeconds(0);
        SetLife(0);
    }

    public void SetLife(int value)
    {
        // Only a drop that leaves life positive grants lifeSuperTime and the injury sound; gains
        // and fatal drops skip both.
        if(0 < value && value < data.life)
        {
            SetSuper(lifeSuperTime);
            PlayInjureSound();
        }
        data.life = Mathf.Max(value, 0);
        lifeText.text = data.life.ToString();
        if (isPlayer)
        {
            if (!Global.isSingle) GameManager.Instance.SetStar(data.life);
            // Uses the unclamped value, but only when it raises the record.
            if(value > Global.playerHighestLife) Global.playerHighestLife = value;
        }
        if(data.life <= 0)
        {
            // At zero the state becomes Dead, OnDead subscribers run, and fragments burst out; the
            // object is then deactivated unless in the guide.
            state = BallState.Dead;
            if (OnDead != null)
            {
                OnDead();
            }
            DoDeadAnimation();
            if (!Global.isGuide) gameObject.SetActive(false);
        }
        else if (!Global.isSingle)
        {
            // One orbit dot per 5 life, so 12 life shows 2 dots and 25 or more shows all 5.
            dotsScript.SetNum(data.life / 5);
        }
    }

    public delegate void DeadEvent();
    public event DeadEvent OnDead;

    public void DoDeadAnimation()
    {
        ScreenShake.isShake = true;
        SaUIMgr.Current.ShowWhitePanel();
        // Creates 5 to 8 fragments, since the integer Random.Range excludes 9. They are spaced
        // evenly on a ring of radius 0.2 to 0.4 and fly outward at 3 to 5 units per second; with 6
        // fragments they sit 60 degrees apart.
        int fragmentCount = Random.Range(5, 9);
        float initRadius = Random.Range(0.2f, 0.4f);
        float speed = Random.Range(3f, 5f);
        for (int i = 0; i < fragmentCount; i++)
        {
            GameObject ball = Instantiate(deadBallPrefab) as GameObject;
            float cosTheta = Mathf.Cos(2 * Mathf.PI * i / fragmentCount);
            float sinTheta = Mathf.Sin(2 * Mathf.PI * i / fragmentCount);
            ball.transform.position = m_transform.position + new Vector3(cosTheta * initRadius, sinTheta * initRadius, 0);
            ball.AddComponent<DeadBall>();
            ball.GetComponent<DeadBall>().velocity = new Vector3(cosTheta * speed, sinTheta * speed, 0);
            ball.GetComponent<Segment>().SetColor(segScript.color);
        }
    }

    public void SetSuper(float duration)
    {
        // Overwrites rather than adds, so a shorter duration cuts any remaining super time.
        data.superTime = duration;
        superGO.SetActive(true);
    }
    //护盾
    public void SetShield(int num)
    {
        shields = num;
        // Looked up by name on every call, which lets Awake use it before anything else is cached.
        m_transform.Find("shield").gameObject.SetActive(shields > 0);
    }
    private void SetNormal()
    {
        data.superTime = 0;
        superGO.SetActive(false);
    }

    public void SetName(string nameStr)
    {
        if(nameText != null)
        {
            // Newlines are stripped so the name stays on one line.
            nameStr = nameStr.Replace("\n", string.Empty);
            nameText.text = nameStr;
        }
    }

    public string GetName()
    {
        return nameText != null ? nameText.text : string.Empty;
    }

    public BallState state { get; set; }

    /********************************
    *小球向上跳动一定的高度,  1 or -1 *
    * ********************************/
    public void Jump(int direction)
    {
        state = BallState.Fly;
        // jumpFactor flips the direction while the ball is inside a Reverse prop.
        data.Jump(direction * jumpFactor);
    }

    public bool IsSuper()
    {
        return  data.superTime > 0;
    }

    public int GetLife()
    {
        return data.life;
    }

    public bool isPlayer { get; set; }
}
