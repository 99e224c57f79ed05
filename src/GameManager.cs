/*
 * Runs one play session: on start it lays a tiled background and four border lines over the map,
 * then either steps through a scripted tutorial or fills the map with obstacles and collectible
 * props taken from slot tables in Global. Obstacles and props are placed by moving a slot index
 * from a free list to a busy list and writing that index into the spawned object's name. Recycling
 * parses the name back, spawns a replacement away from the player first, destroys the old object
 * and returns the slot to the free list. Each frame updates the elapsed-time label once a second
 * and the ranking label every two seconds, and after a fixed delay every remaining prop is swapped
 * for the first chest prefab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Added to a prop's slot index to form its object name and subtracted again in RecycleProp;
    /// for example slot 7 is named "1007", while obstacles use the bare slot index.
    /// </summary>
    private const int PROP_START_NO = 1000;
    /// <summary>
    /// Seconds after Start before DelayChangeChest replaces every prop with a first-kind chest.
    /// </summary>
    private const float CHEST_0_TIMER = 180f;

    /// <summary>
    /// Assigned in Awake, so it is already set when any Start in the scene runs.
    /// </summary>
    public static GameManager Instance;

    public GameObject bgPrefab;
    public GameObject linePrefab;
    /// <summary>
    /// Picked by a 1-based number read from Global.obstacleData and clamped into range; the
    /// tutorial also uses element 11 directly.
    /// </summary>
    public GameObject[] obstaclePrefabs;
    public GameObject bucketPrefab;
    public GameObject speedPrefab;
    public GameObject superPrefab;
    /// <summary>
    /// Index matches the Chest0 to Chest3 tags read in RecycleChest; element 0 is also the
    /// replacement prefab in ChangeList.
    /// </summary>
    public GameObject[] chestPrefabs;
    /// <summary>
    /// Index is the Halo tag number minus one, as RecycleHalo computes it.
    /// </summary>
    public GameObject[] haloPrefabs;
    public GameObject starPrefab;
    public GameObject diamondPrefab;
    public GameObject goodPrefab;
    public GameObject greatPrefab;
    public GameObject spawnPrefab;
    public GameObject singleGuideBgPrefab;
    public GameObject singleGuideMoonPrefab;
    public GameObject singleGuideObstaclePrefab;

    public AudioClip jumpSound, scoreSound, propSound, killSound, injureSound, loseSound;

    [HideInInspector]
    public List<GameObject> ballList = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> bulletList = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> obstacleList = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> bucketList = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> speedList = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> haloList = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> superList = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> chestList = new List<GameObject>();

    [HideInInspector]
    private List<int> freeObstacles = new List<int>();
    private List<int> busyObstacles = new List<int>();
    /// <summary>
    /// Row indices of Global.propInitPos; one pool shared by buckets, speeds, supers, chests and
    /// halos.
    /// </summary>
    private List<int> freeProps = new List<int>();
    private List<int> busyProps = new List<int>();

    /// <summary>
    /// Seconds since the session started, shown as mm:ss; timerDt counts toward the next label
    /// refresh.
    /// </summary>
    private float timer;
    private float timerDt;

    private GameObject player;

    private GameObject canvas;

    private Text rankText;
    /// <summary>
    /// Countdown to the next ranking refresh; it starts at 0, so the first Update refreshes at
    /// once.
    /// </summary>
    private float rankTime;

    private Text timeText;

    private GameObject fingerGO;
    private FingerAction fingerAction;
    /// <summary>
    /// Cleared at the start of each guide step and set again once that step's touch is enabled, so
    /// ShowFinger cannot reveal the hand before then.
    /// </summary>
    private bool canShowFinger;

    private GameObject leftGuideBg;
    private GameObject middleGuideBg;
    private GameObject rightGuideBg;
    private GameObject hintGO;
    private GameObject guideButtonGO;

    /// <summary>
    /// Lets HideHint hide the arrows only on its first call.
    /// </summary>
    private bool showHint = true;

    void Awake()
    {
        Instance = this;

        // The scene must hold objects named "Canvas" and "player"; otherwise Find returns null and
        // the AddComponent call below throws.
        canvas = GameObject.Find("Canvas");
        player = GameObject.Find("player");
        player.AddComponent<Player>();
    }

    void Start()
    {
        SaStaRecord.ShowAD(!Global.isGuide, false, string.Empty, SaStaBannerTracker.Banner);

        // Background and borders are built in both modes, before the guide branch.
        SpawnBgs();
        SpawnBorders();
        
        // Guide-only UI is looked up here; these fields stay null outside the guide, which is why
        // DoGuide and ShowFinger check Global.isGuide first.
        if (Global.isGuide)
        {
            hintGO = canvas.transform.Find("hint").gameObject;
            guideButtonGO = canvas.transform.Find("guideButton").gameObject;

            fingerGO = canvas.transform.Find("finger").gameObject;
            fingerAction = fingerGO.GetComponent<FingerAction>();

            leftGuideBg = canvas.transform.Find("leftBg").gameObject;
            middleGuideBg = canvas.transform.Find("middleBg").gameObject;
            rightGuideBg = canvas.transform.Find("rightBg").gameObject;

            // Reset so the first DoGuide call runs step 0; DoGuide increments the index itself.
            Global.guideIndex = 0;
            DoGuide();
        }
        else
        {
            // These labels are only found in normal play; Update returns early while either is
            // null, so the guide gets no timer or ranking.
            timeText = canvas.transform.Find("time").GetComponent<Text>();
            rankText = canvas.transform.Find("rank").GetComponent<Text>();
            // Obstacles and props draw from separate slot tables, so their order here does not
            // affect each other's placement.
            SpawnObstacles();
            SpawnProps();
            AppConfig.Instance.OnGameStart();
        }

        // The chest swap is scheduled in both modes.
        StartCoroutine(DelayChangeChest(CHEST_0_TIMER));

        if(!Global.isSingle)
        {
            GameObject banner = canvas.transform.Find("banner").gameObject;
            // Outside single mode the banner's height is set to the reported ad height plus 5.
            banner.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, DDJni.GetAdHeight() + 5f);
        }
    }

    /// <summary>
    /// Waits 1.8 s, shows guide note 1 with GuideUp as its callback and hides the middle background
    /// that DoGuide set blinking.
    /// </summary>
    IEnumerator _GuideNote1()
    {
        yield return new WaitForSeconds(1.8f);
        SaUIMgr.Current.ShowGuideNote(1, GuideUp, 0f);

        middleGuideBg.SetActive(false);
    }
 
    /// <summary>
    /// Enables touch and places the finger at half the screen width, 180 pixels below mid-height;
    /// integer division applies, e.g. 1080x1920 gives (540, 780).
    /// </summary>
    void GuideUp()
    {
        Global.canTouchBall = true;
        
        canShowFinger = true;
        fingerGO.SetActive(true);
        fingerAction.SetPos(new Vector3(Screen.width * 3 / 6, Screen.height / 2 - 180, 0f));
    }
 
    IEnumerator _GuideNote2()
    {
        yield return new WaitForSeconds(1.8f);
        SaUIMgr.Current.ShowGuideNote(2, GuideLeft, 0f);

        leftGuideBg.SetActive(false);
    }
 
    /// <summary>
    /// Same as GuideUp but at one sixth of the width, and it also hides the middle background.
    /// </summary>
    void GuideLeft()
    {
        Global.canTouchBall = true;
        
        canShowFinger = true;
        fingerGO.SetActive(true);
        fingerAction.SetPos(new Vector3(Screen.width * 1 / 6, Screen.height / 2 - 180, 0f));

        middleGuideBg.SetActive(false);
    }

    IEnumerator _GuideNote3()
    {
        yield return new WaitForSeconds(1.8f);
        SaUIMgr.Current.ShowGuideNote(3, GuideRight, 0f);

        rightGuideBg.SetActive(false);
    }

    /// <summary>
    /// Same as GuideUp but at five sixths of the width, and it also hides the middle background.
    /// </summary>
    void GuideRight()
    {
        Global.canTouchBall = true;
        
        canShowFinger = true;
        fingerGO.SetActive(true);
        fingerAction.SetPos(new Vector3(Screen.width * 5 / 6, Screen.height / 2 - 180, 0f));

        middleGuideBg.SetActive(false);
    }

    /// <summary>
    /// Runs the tutorial step given by Global.guideIndex and then advances it; steps 0 to 2 spawn a
    /// target above, left of and right of the player with guideJumpDir 0, -1 and 1, step 3 wraps up
    /// or adds an obstacle, and step 4 shows the finish button. An index above 4 only increments.
    /// </summary>
    public void DoGuide()
    {
        if (!Global.isGuide)
        {
            return;
        }

        if (Global.guideIndex == 0)
        {
            Global.guideJumpDir = 0;
            // Each step pins ballMinY to the player's current height; ballMinSpeedY is -20 here, 0
            // in steps 1 and 2, and OnGuideFinished restores -20.
            Global.ballMinY = player.transform.position.y;
            Global.ballMinSpeedY = -20f;

            leftGuideBg.SetActive(true);
            middleGuideBg.SetActive(true);
            rightGuideBg.SetActive(true);

            // The target is 3 units straight above the player.
            GameObject diamond = Instantiate(Global.isSingle? singleGuideMoonPrefab : diamondPrefab) as GameObject;
            diamond.transform.position = player.transform.position + new Vector3(0f, 3f, 0f);
            
            canShowFinger = false;

            // In single mode touch stays off and the middle background blinks five times until the
            // note's callback runs; otherwise the finger shows at once.
            if (Global.isSingle)
            {
                Global.canTouchBall = false;

                FadeAction bgFadeAction = middleGuideBg.GetComponent<FadeAction>();
                bgFadeAction.times = 5;

                StartCoroutine(_GuideNote1());
            }
            else
            {
                GuideUp();
            }
        }
        else if (Global.guideIndex == 1)
        {
            Global.guideJumpDir = -1;
            Global.ballMinY = player.transform.position.y;
            Global.ballMinSpeedY = 0f;

            // Steps 1 to 3 each open with a Good text for the step just completed.
            AddGoodText();

            leftGuideBg.SetActive(true);
            middleGuideBg.SetActive(true);
            rightGuideBg.SetActive(true);

            GameObject diamond = Instantiate(Global.isSingle? singleGuideMoonPrefab : diamondPrefab) as GameObject;
            // Target offset is 2 units left and 2.4 up.
            diamond.transform.position = player.transform.position + new Vector3(-2f, 2.4f, 0f);
            
            canShowFinger = false;

            if (Global.isSingle)
            {
                Global.canTouchBall = false;

                FadeAction bgFadeAction = leftGuideBg.GetComponent<FadeAction>();
                bgFadeAction.times = 5;

                StartCoroutine(_GuideNote2());
            }
            else
            {
                GuideLeft();
            }
        }
        else if (Global.guideIndex == 2)
        {
            Global.guideJumpDir = 1;
            Global.ballMinY = player.transform.position.y;
            Global.ballMinSpeedY = 0f;

            AddGoodText();

            leftGuideBg.SetActive(true);
            middleGuideBg.SetActive(true);
            rightGuideBg.SetActive(true);

            GameObject diamond = Instantiate(Global.isSingle? singleGuideMoonPrefab : diamondPrefab) as GameObject;
            // Target offset is 1 unit right and 2.4 up.
            diamond.transform.position = player.transform.position + new Vector3(1f, 2.4f, 0f);
            
            canShowFinger = false;

            if (Global.isSingle)
            {
                Global.canTouchBall = false;

                FadeAction bgFadeAction = rightGuideBg.GetComponent<FadeAction>();
                bgFadeAction.times = 5;

                StartCoroutine(_GuideNote3());
            }
            else
            {
                GuideRight();
            }
        }
        else if (Global.guideIndex == 3)
        {
            // ballMinSpeedY is not touched here, so it keeps the 0 set in step 2.
            Global.guideJumpDir = 0;
            Global.ballMinY = player.transform.position.y;

            leftGuideBg.SetActive(false);
            middleGuideBg.SetActive(false);
            rightGuideBg.SetActive(false);
            fingerGO.SetActive(false);

            // In single mode this step shows the finish button directly; otherwise a Good text and
            // a delayed obstacle follow, and step 4 shows the button.
            if (Global.isSingle)
            {
                Global.canTouchBall = false;
                AddGreatText();
                guideButtonGO.SetActive(true);
            }
            else
            {
                AddGoodText();
                StartCoroutine(_AddGuideObstacle());
            }
        }
        else if (Global.guideIndex == 4)
        {
            Global.ballMinY = player.transform.position.y;

            AddGreatText();
            hintGO.SetActive(false);
            guideButtonGO.SetActive(true);
        }

        Global.guideIndex++;
    }

    /// <summary>
    /// Stores "Guided" as 1 in PlayerPrefs, restores touch and the -20 minimum speed, then leaves:
    /// single mode reports OnGameEnd(0, 3) when a config exists and loads its level after 0.2 s,
    /// otherwise the "diff" scene loads without delay.
    /// </summary>
    public void OnGuideFinished()
    {
        PlayerPrefs.SetInt("Guided", 1);

        Global.canTouchBall = true;
        Global.ballMinSpeedY = -20f;

        if (Global.isSingle)
        {
            SaUIMgr.Current.PlayButtonSound();
            if (SaGameConfig.Current != null)
            {
                SaGameConfig.Current.OnGameEnd(0, 3);
            }
            Global.LoadSingleLevel(0.2f);
        }
        else
        {
            UIMgr.Instance.PlayButtonSound();
            SceneMgr.Instance.LoadScene("diff", 0f);
        }
    }

    /// <summary>
    /// After one second places an obstacle 5 units above the player and shows the hint.
    /// </summary>
    IEnumerator _AddGuideObstacle()
    {
        yield return new WaitForSeconds(1f);

        GameObject obstacle = Instantiate(Global.isSingle? singleGuideObstaclePrefab : obstaclePrefabs[11]) as GameObject;
        obstacle.transform.position = player.transform.position + new Vector3(0f, 5f, 0f);

        hintGO.SetActive(true);
    }

    /// <summary>
    /// Only in the guide: the finger appears when the caller asks and the current step has enabled
    /// it.
    /// </summary>
    public void ShowFinger(bool isShow)
    {
        if (Global.isGuide)
        {
            fingerGO.SetActive(canShowFinger && isShow);
        }
    }

    /// <summary>
    /// Parented with worldPositionStays false so it keeps its prefab layout on the canvas; it is
    /// destroyed after one second.
    /// </summary>
    void AddGoodText()
    {
        GameObject goodGO = Instantiate(goodPrefab) as GameObject;
        goodGO.transform.SetParent(canvas.transform, false);
        Destroy(goodGO, 1f);
    }

    void AddGreatText()
    {
        GameObject greatGO = Instantiate(greatPrefab) as GameObject;
        greatGO.transform.SetParent(canvas.transform, false);
        Destroy(greatGO, 1f);
    }

    /// <summary>
    /// Outside the guide, hides the three arrow hints on the first call; later calls do nothing.
    /// </summary>
    public void HideHint()
    {
        if (!Global.isGuide && showHint)
        {
            showHint = false;
            canvas.transform.Find("leftArrow").gameObject.SetActive(false);
            canvas.transform.Find("upArrow").gameObject.SetActive(false);
            canvas.transform.Find("rightArrow").gameObject.SetActive(false);
        }
    }

    public void GoBack()
    {
        UIMgr.Instance.PlayButtonSound();
        SceneMgr.Instance.LoadScene("diff", 0.2f);
    }

    /// <summary>
    /// For each of three thresholds in Global.starNum, a star whose foreground is not yet active
    /// and whose threshold life has reached is flown toward it; maxStar is the highest such star.
    /// Example: thresholds 10, 20, 30, life 25, star 1 already lit: only star 2 flies and maxStar
    /// is 2.
    /// </summary>
    public void SetStar(int life)
    {
        if (Global.isGuide)
        {
            return;
        }
        int maxStar = 0;
        for (int i = 1; i <= 3; i++)
        {
            GameObject starFg = canvas.transform.Find("starFg" + i).gameObject;
            bool starFgState = starFg.activeSelf;
            bool starNumState = life >= Global.starNum[i - 1];
            if (!starFgState && starNumState)
            {
                GameObject starGO = Instantiate(starPrefab) as GameObject;
                starGO.transform.SetParent(canvas.transform, false);
                starGO.GetComponent<StarMove>().starFg = starFg;
                maxStar = i;
            }
        }
        // GetInt returns 0 when no star has been saved for this difficulty.
        int playerStar = PlayerPrefs.GetInt("Star" + Global.diffNO);
        if (maxStar > playerStar)
        {
            PlayerPrefs.SetInt("Star" + Global.diffNO, maxStar);
            // The first stars ever saved on this difficulty mark the next difficulty as newly
            // opened.
            if (playerStar == 0)
            {
                Global.newOpenLevel = Global.diffNO + 1;
            }
        }
    }

    #region spawn
    /// <summary>
    /// Map sizes are multiplied by 0.01 to get world units; tiles start at the bottom-left corner.
    /// Example: mapWidth 1000 with 250 tiles gives 4 columns at x -3.75, -1.25, 1.25 and 3.75, and
    /// CeilToInt lets a last partial tile overhang the edge.
    /// </summary>
    void SpawnBgs()
    {
        float bgSize = Global.isSingle ? 100 : 250f;
        for (int i = 0; i < Mathf.CeilToInt((Global.mapHeight / bgSize)); i++)
        {
            for (int j = 0; j < Mathf.CeilToInt((Global.mapWidth / bgSize)); j++)
            {
                GameObject bgGO = Instantiate(Global.isSingle ? singleGuideBgPrefab : bgPrefab) as GameObject;
                float x = (-Global.mapWidth / 2f + bgSize / 2f + bgSize * j) * 0.01f;
                float y = (-Global.mapHeight / 2f + bgSize / 2f + bgSize * i) * 0.01f;
                bgGO.transform.position = new Vector3(x, y, 0);
            }
        }
    }

    /// <summary>
    /// Each line is stretched along its local x to the map length; the side lines are turned 90
    /// degrees so that stretch runs vertically.
    /// </summary>
    void SpawnBorders()
    {
        GameObject topLine = Instantiate(linePrefab) as GameObject;
        topLine.transform.position = new Vector3(0f, (Global.mapHeight * 0.01f) / 2f, 0f);
        topLine.transform.localScale = new Vector3(Global.mapWidth * 0.01f, 1f, 1f);

        GameObject bottomLine = Instantiate(linePrefab) as GameObject;
        bottomLine.transform.position = new Vector3(0f, -(Global.mapHeight * 0.01f) / 2f, 0f);
        bottomLine.transform.localScale = new Vector3(Global.mapWidth * 0.01f, 1f, 1f);

        GameObject leftLine = Instantiate(linePrefab) as GameObject;
        leftLine.transform.position = new Vector3(-(Global.mapWidth * 0.01f)/2f, 0f, 0f);
        leftLine.transform.localScale = new Vector3(Global.mapHeight * 0.01f, 1f, 1f);
        leftLine.transform.rotation = Quaternion.Euler(0f, 0f, 90f);

        GameObject rightLine = Instantiate(linePrefab) as GameObject;
        rightLine.transform.position = new Vector3((Global.mapWidth * 0.01f)/2f, 0f, 0f);
        rightLine.transform.localScale = new Vector3(Global.mapHeight * 0.01f, 1f, 1f);
        rightLine.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
    }

    /// <summary>
    /// Puts a marker at every ball start position from Global.ballInitPos, scaled by 0.01.
    /// </summary>
    void SpawnBornPositions()
    {
        for (int i = 0; i < Global.ballInitPos.GetLength(0); i++)
        {
            GameObject spawnGO = Instantiate(spawnPrefab) as GameObject;
            float x = Global.ballInitPos[i, 0] * 0.01f;
            float y = Global.ballInitPos[i, 1] * 0.01f;
            spawnGO.transform.position = new Vector3(x, y, 0);
        }
    }

    /// <summary>
    /// Puts a marker at every prop position from Global.propInitPos, scaled by 0.01.
    /// </summary>
    void SpawnPropPositions()
    {
        for (int i = 0; i < Global.propInitPos.GetLength(0); i++)
        {
            GameObject spawnGO = Instantiate(spawnPrefab) as GameObject;
            float x = Global.propInitPos[i, 0] * 0.01f;
            float y = Global.propInitPos[i, 1] * 0.01f;
            spawnGO.transform.position = new Vector3(x, y, 0);
        }
    }

    /// <summary>
    /// Every obstacleData row starts free; then Global.maxObstacles obstacles go on random free
    /// rows.
    /// </summary>
    void SpawnObstacles()
    {
        for (int i = 0; i < Global.obstacleData.GetLength(0); i++)
        {
            freeObstacles.Add(i);
        }
        for (int i = 0; i < Global.maxObstacles; i++)
        {
            AddObstacle(false);
        }
    }
    
    /// <summary>
    /// Turns a position in the free list into its row number and reads that row's columns 6 and 7
    /// as world x and y.
    /// </summary>
    void SetObstacleInfo(int index, ref int no, ref float x, ref float y)
    {
        no = freeObstacles[index];
        x = Global.obstacleData[no, 6] * 0.01f;
        y = Global.obstacleData[no, 7] * 0.01f;
    }

    /// <summary>
    /// With avoidPlayer, takes the first free row lying more than half a screen plus 2 units from
    /// the player on either axis, with pixels times 0.01 as world units; e.g. width 1080 needs over
    /// 7.4 units horizontally. If no row qualifies nothing is spawned.
    /// </summary>
    void AddObstacle(bool avoidPlayer)
    {
        int index = 0;
        int no = 0;
        float x = 0f;
        float y = 0f;
        if (avoidPlayer)
        {
            bool found = false;
            for (int i = 0; i < freeObstacles.Count; i++)
            {
                index = i;
                SetObstacleInfo(index, ref no, ref x, ref y);
                bool checkX = Mathf.Abs(x - player.transform.position.x) > Screen.width * 0.01f * 0.5f + 2f;
                bool checkY = Mathf.Abs(y - player.transform.position.y) > Screen.height * 0.01f * 0.5f + 2f;
                if(checkX || checkY)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                return;
            }
        }
        else
        {
            // Without avoidPlayer any free row may be picked, even one under the player.
            index = UnityEngine.Random.Range(0, freeObstacles.Count);
            SetObstacleInfo(index, ref no, ref x, ref y);
        }
        
        // The row becomes busy and is written into the object's name, which DelayRecycleObstacle
        // parses back.
        busyObstacles.Add(no);
        freeObstacles.RemoveAt(index);
        // Integer Random.Range excludes its maximum, so one of columns 0 to 5 is read as a 1-based
        // prefab number; e.g. 3 picks element 2, and 0 clamps to element 0.
        int prefabNO = Mathf.Clamp((int)Global.obstacleData[no, UnityEngine.Random.Range(0, 6)] - 1, 0, obstaclePrefabs.Length-1);
        GameObject obstacleGO = Instantiate(obstaclePrefabs[prefabNO]) as GameObject;
        obstacleList.Add(obstacleGO);
        obstacleGO.name = no.ToString();
        obstacleGO.transform.position = new Vector3(x, y, 0f);

        // Scale comes from a random column 8 to 10, rotation from column 11.
        float scale = Global.obstacleData[no, UnityEngine.Random.Range(8, 11)];
        obstacleGO.transform.localScale = new Vector3(scale, scale, 1f);

        float rotation = Global.obstacleData[no, 11];
        obstacleGO.transform.eulerAngles = new Vector3(0f, 0f, rotation);
        // Diamond-tagged children are reset to zero world rotation so they stay upright on a
        // rotated obstacle.
        GameObject[] diamondGOs = Global.GetChildrenByTag(obstacleGO.transform, "Diamond");
        for (int i = 0; i < diamondGOs.Length; i++)
        {
            diamondGOs[i].transform.eulerAngles = Vector3.zero;
        }
        // Column 12 equal to 1 turns on the children named "d".
        if ((int)Global.obstacleData[no, 12] == 1)
        {
            GameObject[] dangleGOs = Global.GetChildrenByName(obstacleGO, "d");
            for (int i = 0; i < dangleGOs.Length; i++)
            {
                dangleGOs[i].SetActive(true);
            }
        }
        
    }

    /// <summary>
    /// 回收障碍物
    /// </summary>
    public void RecycleObstacle(GameObject obstacle, List<Collider2D> colliderList)
    {
        // Hands off to DelayRecycleObstacle with zero delay.
        DelayRecycleObstacle(obstacle, 0f);
    }

    /// <summary>
    /// The replacement is spawned before the old row returns to the free list, so it cannot land on
    /// the spot being vacated; a name that does not parse, or any other exception, is caught and
    /// logged.
    /// </summary>
    void DelayRecycleObstacle(GameObject obstacle, float delayTime)
    {
        try
        {
            int no = int.Parse(obstacle.name);
            AddObstacle(true);
            RemoveGO(obstacle, obstacleList);
            for (int i = 0; i < busyObstacles.Count; i++)
            {
                if (busyObstacles[i] == no)
                {
                    busyObstacles.RemoveAt(i);
                    freeObstacles.Add(no);
                    break;
                }
            }
        }
        catch
        {
            Utils.Log("Cannot Recycle Obstacle");
        }
        
    }

    /// <summary>
    /// Destroys the object only when it is in the given list; otherwise nothing happens.
    /// </summary>
    void RemoveGO(GameObject go, List<GameObject> goList)
    {
        for (int i = 0; i < goList.Count; i++)
        {
            if (go == goList[i])
            {
                goList.Remove(go);
                Destroy(go);
                break;
            }
        }
    }

    /// <summary>
    /// All prop kinds draw positions from one pool; chests and halos have a count per kind, each
    /// index matching its prefab array.
    /// </summary>
    void SpawnProps()
    {
        for (int i = 0; i < Global.propInitPos.GetLength(0); i++)
        {
            freeProps.Add(i);
        }
        for (int i = 0; i < Global.maxBuckets; i++)
        {
            AddProp(bucketPrefab, bucketList);
        }
        for (int i = 0; i < Global.maxSpeeds; i++)
        {
            AddProp(speedPrefab, speedList);
        }
        for (int i = 0; i < Global.maxSupers; i++)
        {
            AddProp(superPrefab, superList);
        }
        for (int i = 0; i < Global.maxChests.Length; i++)
        {
            for (int j = 0; j < Global.maxChests[i]; j++)
            {
                AddProp(chestPrefabs[i], chestList);
            }
        }
        for (int i = 0; i < Global.maxHalos.Length; i++)
        {
            for (int j = 0; j < Global.maxHalos[i]; j++)
            {
                AddProp(haloPrefabs[i], haloList);
            }
        }
    }

    /// <summary>
    /// Turns a position in freeProps into its row and reads that row of propInitPos as world x and
    /// y.
    /// </summary>
    void SetPropInfo(int index, ref int no, ref float x, ref float y)
    {
        no = freeProps[index];
        x = Global.propInitPos[no, 0] * 0.01f;
        y = Global.propInitPos[no, 1] * 0.01f;
    }

    /// <summary>
    /// Picks a free row the same way AddObstacle does, including the distance rule and spawning
    /// nothing when no row qualifies.
    /// </summary>
    void AddProp(GameObject propPrefab, List<GameObject> propList, bool avoidPlayer=false)
    {
        int index = 0;
        int no = 0;
        float x = 0f;
        float y = 0f;
        if (avoidPlayer)
        {
            bool found = false;
            for (int i = 0; i < freeProps.Count; i++)
            {
                index = i;
                SetPropInfo(index, ref no, ref x, ref y);
                bool checkX = Mathf.Abs(x - player.transform.position.x) > Screen.width * 0.01f * 0.5f + 2f;
                bool checkY = Mathf.Abs(y - player.transform.position.y) > Screen.height * 0.01f * 0.5f + 2f;
                if(checkX || checkY)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                return;
            }
        }
        else
        {
            index = UnityEngine.Random.Range(0, freeProps.Count);
            SetPropInfo(index, ref no, ref x, ref y);
        }
        
        busyProps.Add(no);
        freeProps.RemoveAt(index);
        GameObject propGO = Instantiate(propPrefab) as GameObject;
        propGO.transform.position = new Vector3(x, y, 0f);
        propList.Add(propGO);
        propGO.name = (no + PROP_START_NO).ToString();
    }

    /// <summary>
    /// Same order as obstacle recycling: replacement first, then destroy, then free the old row.
    /// </summary>
    void RecycleProp(GameObject prop, GameObject propPrefab, List<GameObject> propList)
    {
        int no = int.Parse(prop.name) - PROP_START_NO;
        AddProp(propPrefab, propList, true);
        RemoveGO(prop, propList);
        for (int i = 0; i < busyProps.Count; i++)
        {
            if (busyProps[i] == no)
            {
                busyProps.RemoveAt(i);
                freeProps.Add(no);
                break;
            }
        }
    }

    public void RecycleBucket(GameObject bucket)
    {
        RecycleProp(bucket, bucketPrefab, bucketList);
    }

    public void RecycleSpeed(GameObject speed)
    {
        RecycleProp(speed, speedPrefab, speedList);
    }

    public void RecycleSuper(GameObject super)
    {
        RecycleProp(super, superPrefab, superList);
    }

    /// <summary>
    /// An object with none of the four chest tags is treated as chest 0.
    /// </summary>
    public void RecycleChest(GameObject chest)
    {
        int chestNO = 0;
        if (chest.CompareTag("Chest0"))
        {
            chestNO = 0;
        }
        else if (chest.CompareTag("Chest1"))
        {
            chestNO = 1;
        }
        else if(chest.CompareTag("Chest2"))
        {
            chestNO = 2;
        }
        else if(chest.CompareTag("Chest3"))
        {
            chestNO = 3;
        }

        RecycleProp(chest, chestPrefabs[chestNO], chestList);
    }

    /// <summary>
    /// Tags Halo1 to Halo3 map to haloPrefabs elements 0 to 2.
    /// </summary>
    public void RecycleHalo(GameObject halo)
    {
        int haloNO = 0;
        if (halo.CompareTag("Halo1"))
        {
            haloNO = 1;
        }
        else if (halo.CompareTag("Halo2"))
        {
            haloNO = 2;
        }
        else if (halo.CompareTag("Halo3"))
        {
            haloNO = 3;
        }

        RecycleProp(halo, haloPrefabs[haloNO - 1], haloList);
    }

    public void RecycleBullet(GameObject bullet)
    {
        RemoveGO(bullet, bulletList);
    }
    #endregion spawn

    void Update()
    {
        if(rankText == null || timeText == null)
        {
            return;
        }

        // The ranking refreshes every two seconds.
        rankTime -= Time.deltaTime;
        if(rankTime <= 0f)
        {
            rankTime = 2f;
            refreshRank();
        }

        timer += Time.deltaTime;

        timerDt += Time.deltaTime;
        // Reset to zero rather than reduced by one, so refreshes are at least a second apart; the
        // value shown comes from timer and stays correct.
        if(timerDt >= 1f)
        {
            timerDt = 0f;
            // Example: timer 125.7 floors to 125, giving "02:05"; D2 pads to two digits and allows
            // more past 99 minutes.
            string m = string.Format("{0:D2}", Mathf.FloorToInt(timer) / 60);
            string s = string.Format("{0:D2}", Mathf.FloorToInt(timer) % 60);
            timeText.text = m + ":" + s;
        }
    }

    /// <summary>
    /// After the delay every bucket, chest, halo, speed and super is replaced by a first-kind chest
    /// and collected in a new chestList; the other lists end empty.
    /// </summary>
    IEnumerator DelayChangeChest(float delay)
    {
        yield return new WaitForSeconds(delay);
        List<GameObject> tempList = new List<GameObject>();
        ChangeList(bucketList, tempList);
        ChangeList(chestList, tempList);
        ChangeList(haloList, tempList);
        ChangeList(speedList, tempList);
        ChangeList(superList, tempList);
        chestList = tempList;
    }

    /// <summary>
    /// Each replacement keeps the old position and name, so its slot row stays busy and
    /// RecycleChest still finds it.
    /// </summary>
    void ChangeList(List<GameObject> propList, List<GameObject> tempList)
    {
        for (int i = 0; i < propList.Count; i++)
        {
            GameObject originalGO = propList[i];
            GameObject chest0GO = Instantiate(chestPrefabs[0]) as GameObject;
            chest0GO.transform.position = originalGO.transform.position;
            chest0GO.name = originalGO.name;

            tempList.Add(chest0GO);

            Destroy(originalGO);
        }
        propList.Clear();
    }

    /// <summary>
    /// Lists the top Global.maxRanks balls as "rank. name life", wrapping the player's line in a
    /// yellow rich-text colour tag.
    /// </summary>
    void refreshRank()
    {
        SortBallList();
        rankText.text = string.Empty;
        for(int i = 0; i < Mathf.Min(ballList.Count, Global.maxRanks); i++)
        {
            Ball ballScript = ballList[i].GetComponent<Ball>();
            string originalStr = (i + 1).ToString() + ". " + ballScript.GetName() + " " + ballScript.GetLife();
            string rankStr = ballList[i] == player ? "<color=yellow>" + originalStr + "</color>\n" : originalStr + "\n";
            rankText.text += rankStr;
        }
    }

    /// <summary>
    /// Orders by descending life; List.Sort is not stable, so balls with equal life may swap places
    /// between refreshes.
    /// </summary>
    void SortBallList()
    {
        ballList.Sort(delegate (GameObject x, GameObject y)
        {
            int result;
            int xLife = x.GetComponent<Ball>().GetLife();
            int yLife = y.GetComponent<Ball>().GetLife();
            if (xLife == yLife)
            {
                result = 0;
            }
            else
            {
                if (xLife > yLife)
                {
                    result = -1;
                }
                else
                {
                    result = 1;
                }
            }
            return result;
        });
    }

    /// <summary>
    /// Returns the life of the tenth-ranked ball, or of the last one when there are fewer than ten;
    /// e.g. 7 balls reads index 6.
    /// </summary>
    public int GetTenthLife()
    {
        SortBallList();
        GameObject tenthBallGO = ballList[Mathf.Min(ballList.Count, 10) - 1];
        return tenthBallGO.GetComponent<Ball>().GetLife();
    }

    /// <summary>
    /// Each sound helper plays its clip through UIMgr with the canvas and volume 1.
    /// </summary>
    public void PlayJumpSound()
    {
        UIMgr.Instance.PlaySound(jumpSound, canvas, 1f);
    }

    public void PlayScoreSound()
    {
        UIMgr.Instance.PlaySound(scoreSound, canvas, 1f);
    }

    public void PlayPropSound()
    {
        UIMgr.Instance.PlaySound(propSound, canvas, 1f);
    }

    public void PlayKillSound()
    {
        UIMgr.Instance.PlaySound(killSound, canvas, 1f);
    }

    public void PlayInjureSound()
    {
        UIMgr.Instance.PlaySound(injureSound, canvas, 1f);
    }

    public void PlayLoseSound()
    {
        UIMgr.Instance.PlaySound(loseSound, canvas, 1f);
    }
}
