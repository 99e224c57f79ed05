using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The game's shared state, rules and tables: the current level and mode, the coin, heart and star
/// counts kept in PlayerPrefs, the scene loaders, child lookups, the ball's geometry tests and the
/// tuning data of both modes. It is unrelated to the persistent GameObject named "Global".
/// </summary>
public static class Global
{
    #region scenes
    /// <summary>
    /// The map with the level buttons and missions (Level and the two LevelPanel layers).
    /// </summary>
    public const string sceneSingleLevel = "singleLevel";
    /// <summary>
    /// The intro story (SingleStory), shown before the map until the tutorial is finished.
    /// </summary>
    public const string sceneSingleStory = "singleStory";
    /// <summary>
    /// The loading screen (Loading, LoadPanel) that shows the level's name and then loads
    /// "singleGame".
    /// </summary>
    public const string sceneSingleLoading = "singleLoading";
    /// <summary>
    /// The tutorial of the single mode: GameManager with isGuide and isSingle set.
    /// </summary>
    public const string sceneSingleGuide = "singleGuide";
    /// <summary>
    /// The tutorial of the arena mode: GameManager with isGuide set and isSingle cleared.
    /// </summary>
    public const string sceneGuide = "guide";
    /// <summary>
    /// The arena round: GameManager with isGuide and isSingle cleared, at the difficulty chosen
    /// in "diff".
    /// </summary>
    public const string sceneArena = "arena";
    #endregion

    #region state
    /// <summary>
    /// The chosen level, counted from 1; it names the level's PlayerPrefs keys and resources.
    /// </summary>
    public static int levelNO = 1;
    /// <summary>
    /// The arena difficulty, counted from 0; chosen in the "diff" scene.
    /// </summary>
    public static int diffNO = 0;
    /// <summary>
    /// True while the single mode runs (the main way in); the arena clears it.
    /// </summary>
    public static bool isSingle = true;
    /// <summary>
    /// True while a tutorial scene runs.
    /// </summary>
    public static bool isGuide = false;
    /// <summary>
    /// Shields picked for the next level, 0 or 1; the ball starts with this many.
    /// </summary>
    public static int shieldNum = 0;
    public static int addTimeNum = 0;
    /// <summary>
    /// Revives used in the current level; the next coin revive costs (rebornNO + 1) * 100.
    /// </summary>
    public static int rebornNO = 0;
    /// <summary>
    /// When set, the ball starts the level at its saved revive height ("LevelRecordY{n}") instead
    /// of the level's start; the ball clears it once used.
    /// </summary>
    public static bool loadRecordY = false;
    /// <summary>
    /// Gold coins eaten in the current level; the win dialog adds them to the shown reward.
    /// </summary>
    public static int eatCoins = 0;
    public static GameResult gameResult = GameResult.None;
    /// <summary>
    /// The dialog that asked for the running video; only it takes the video's result.
    /// </summary>
    public static MonoBehaviour videoSender = null;

    /// <summary>
    /// The tutorial's current step, 0 to 4.
    /// </summary>
    public static int guideIndex = 0;
    /// <summary>
    /// The one direction the ball may jump in the current tutorial step: 0 up, -1 left, 1 right.
    /// </summary>
    public static int guideJumpDir = 0;
    public static bool canTouchBall = true;
    /// <summary>
    /// In a tutorial the ball is held at or above this height.
    /// </summary>
    public static float ballMinY = 0f;
    /// <summary>
    /// The lowest vertical speed a ball may fall at; the tutorial sets 0 to hold it still while a
    /// side jump is taught, and -20 otherwise.
    /// </summary>
    public static float ballMinSpeedY = -20f;

    public static bool canClickMissionCell = true;
    /// <summary>
    /// True while a story dialog is open; no speech bubble appears meanwhile.
    /// </summary>
    public static bool isShowingDialog = false;
    /// <summary>
    /// The map spirit's mood: 0 normal, 1 happy.
    /// </summary>
    public static int spiritEmotionNO = 0;

    /// <summary>
    /// The player's life at the start of the next arena round; the player resets it to 1 after
    /// use.
    /// </summary>
    public static int playerInitLife = 1;
    /// <summary>
    /// The highest life the player reached, sent to the score server as the score.
    /// </summary>
    public static int playerHighestLife = 0;
    /// <summary>
    /// The difficulty that the last round opened by scoring its first star.
    /// </summary>
    public static int newOpenLevel = 0;
    /// <summary>
    /// The score server's reply to the last score_info request.
    /// </summary>
    public static string scoreInfoStr = string.Empty;
    /// <summary>
    /// Whether the lobby offers the daily award when it opens (once a day, from launch on); a
    /// screen that clears it skips one opening, and the lobby sets it again.
    /// </summary>
    public static bool shouldShowDailyAward = true;
    #endregion

    #region tables
    /// <summary>
    /// Single-mode skin prices, indexed by shop slot ("SkinPos{i}"); slot 0 holds skin 0, which is
    /// always owned. Nine skins fill the shop's three-column grid.
    /// </summary>
    public static readonly int[] singleSkinCoins = new int[] { 0, 200, 300, 500, 800, 1000, 1500, 2000, 3000 };
    /// <summary>
    /// Arena skin prices by the same slots, so both shops share the "SkinPos" order.
    /// </summary>
    public static readonly int[] skinCoins = new int[] { 0, 100, 200, 300, 400, 500, 600, 800, 1000 };
    /// <summary>
    /// Coins of the daily award, day 1 to day 7.
    /// </summary>
    public static readonly int[] dailyCoins = new int[] { 20, 30, 40, 50, 60, 80, 100 };

    /// <summary>
    /// Mission texts, mission 1 at index 0; one for each map part SaUIMgr.RefreshMission restores
    /// (1-9 on the first map, 10-20 on the second).
    /// </summary>
    public static readonly string[] missionContents = new string[]
    {
        "Bring the grass back to the meadow.",
        "Make the red trees bloom again.",
        "Free the deer.",
        "Fill the lake with clear water.",
        "Let the lotus grow in the pond.",
        "Rebuild the broken bridge.",
        "Let the dandelions fly.",
        "Turn the yellow trees golden.",
        "Make the flowers blossom.",
        "Wake up the desert.",
        "Plant the trees of the oasis.",
        "Rebuild the pyramid.",
        "Cover the pyramid in gold.",
        "Bring the lion back.",
        "Fill the desert pool.",
        "Grow the garden.",
        "Repair the floor of the desert.",
        "Call the camels home.",
        "Water the cacti.",
        "Open the treasure box."
    };
    /// <summary>
    /// Stars each mission costs, mission 1 at index 0; they add up to the 30 stars of the ten
    /// levels.
    /// </summary>
    public static readonly int[] missionNeedStars = new int[] { 1, 2, 2, 1, 2, 2, 1, 2, 2, 1, 1, 2, 1, 2, 1, 1, 2, 1, 1, 2 };

    /// <summary>
    /// RGB of each ball colour number (0 to 4, as Segment.Color names them), used for the skin
    /// particles.
    /// </summary>
    public static readonly int[,] colorData = new int[,]
    {
        { 255, 255, 255 },
        { 255, 64, 64 },
        { 64, 220, 64 },
        { 64, 128, 255 },
        { 0, 0, 0 }
    };

    /// <summary>
    /// The arena board in pixels (100 pixels a unit), centred on the origin; the tutorials use it
    /// too.
    /// </summary>
    public static float mapWidth = 3000f;
    public static float mapHeight = 3000f;

    /// <summary>
    /// Arena start positions in pixels, {x, y}. On difficulty 0 colour 3 starts at rows 0-1 and
    /// colour 1 at rows 2-3.
    /// </summary>
    public static readonly float[,] ballInitPos = new float[,]
    {
        { -1000, -1000 },
        { -1000, 1000 },
        { 1000, -1000 },
        { 1000, 1000 },
        { -1300, 0 },
        { 1300, 0 },
        { 0, -1300 },
        { 0, 1300 }
    };

    /// <summary>
    /// Arena prop slots in pixels, {x, y}, shared by buckets, speeds, supers, chests and halos;
    /// there are more slots than props so a taken prop can respawn elsewhere.
    /// </summary>
    public static readonly float[,] propInitPos = new float[,]
    {
        { -1250, -1050 }, { -750, -1050 }, { -250, -1050 }, { 250, -1050 }, { 750, -1050 }, { 1250, -1050 },
        { -1250, -350 }, { -750, -350 }, { -250, -350 }, { 250, -350 }, { 750, -350 }, { 1250, -350 },
        { -1250, 350 }, { -750, 350 }, { -250, 350 }, { 250, 350 }, { 750, 350 }, { 1250, 350 },
        { -1250, 1050 }, { -750, 1050 }, { -250, 1050 }, { 250, 1050 }, { 750, 1050 }, { 1250, 1050 }
    };

    /// <summary>
    /// Arena obstacle slots, one row each: columns 0-5 candidate prefab numbers (from 1), 6-7 the
    /// position in pixels, 8-10 candidate scales, 11 the rotation in degrees, 12 a 1 to turn on
    /// the deadly "d" children. There are more rows than obstacles so a recycled one can move.
    /// </summary>
    public static readonly float[,] obstacleData = new float[,]
    {
        { 1, 2, 3, 1, 2, 3, -500, -500, 1f, 1.2f, 0.8f, 0, 0 },
        { 4, 5, 6, 4, 5, 6, 500, -500, 1f, 1.2f, 0.8f, 45, 0 },
        { 7, 8, 9, 7, 8, 9, -500, 500, 1f, 1f, 1.2f, 90, 0 },
        { 10, 11, 1, 10, 11, 1, 500, 500, 0.8f, 1f, 1.2f, 0, 1 },
        { 2, 4, 6, 8, 10, 2, 0, 0, 1f, 1.2f, 1.4f, 30, 0 },
        { 3, 5, 7, 9, 11, 3, -1000, 0, 1f, 1f, 0.8f, 0, 1 },
        { 1, 3, 5, 7, 9, 11, 1000, 0, 1f, 1f, 0.8f, 60, 0 },
        { 2, 3, 4, 5, 6, 7, 0, -800, 1f, 1.2f, 0.8f, 0, 0 },
        { 6, 7, 8, 9, 10, 11, 0, 800, 1f, 1.2f, 0.8f, 15, 1 },
        { 1, 1, 2, 2, 3, 3, -1100, 1150, 0.8f, 1f, 1f, 0, 0 },
        { 4, 4, 5, 5, 6, 6, 1100, -1150, 0.8f, 1f, 1f, 90, 0 },
        { 7, 7, 8, 8, 9, 9, 1100, 1150, 0.8f, 1f, 1f, 45, 1 }
    };

    public static int maxObstacles = 8;
    public static int maxBuckets = 4;
    public static int maxSpeeds = 2;
    public static int maxSupers = 2;
    /// <summary>
    /// Chests of each kind on the board, Chest0 to Chest3.
    /// </summary>
    public static readonly int[] maxChests = new int[] { 3, 2, 1, 1 };
    /// <summary>
    /// Halos of each kind on the board, Halo1 to Halo3.
    /// </summary>
    public static readonly int[] maxHalos = new int[] { 1, 1, 1 };
    /// <summary>
    /// Lines in the arena rank list.
    /// </summary>
    public static int maxRanks = 10;
    /// <summary>
    /// The life the arena player needs for star 1, 2 and 3.
    /// </summary>
    public static readonly int[] starNum = new int[] { 10, 20, 30 };

    /// <summary>
    /// The round result's eleven rows (item0 to item10): what the player counted this round
    /// (row 1 diamonds, row 2 colour rings), the most of each that pays, and the coins each pays.
    /// </summary>
    public static readonly int[] endCount = new int[11];
    public static readonly int[] endMaxCount = new int[] { 10, 50, 20, 10, 10, 10, 10, 10, 10, 10, 10 };
    public static readonly int[] endValue = new int[] { 5, 1, 2, 5, 5, 5, 5, 5, 5, 10, 20 };
    #endregion

    #region coins, hearts, stars
    /// <summary>
    /// Sets the coin total to coin and tells both HUDs. anim is the gain the counters count up
    /// by (0 shows the total at once); save writes PlayerPrefs to disk now.
    /// </summary>
    public static void SetCoin(int coin, int anim = 0, bool save = false)
    {
        PlayerPrefs.SetInt("PlayerCoin", coin);
        if (save)
        {
            PlayerPrefs.Save();
        }
        if (SaUIMgr.Current != null)
        {
            SaUIMgr.Current.RefreshUI(RefreshUIType.Coins, anim);
        }
        UIMgr.Instance.RefreshUI(RefreshUIType.Coins, anim);
    }

    /// <summary>
    /// Sets the heart count to hearts (never below 0), keeps SaRecovery's count in step and tells
    /// the HUD. A count SaRecovery does not hold would be overwritten at its next refill; a call
    /// coming from SaRecovery carries the count it already holds, so nothing goes back to it.
    /// saveRecord also stores the next refill time (SaGameData) and writes PlayerPrefs to disk;
    /// save writes PlayerPrefs to disk.
    /// </summary>
    public static void SetHearts(int hearts, bool saveRecord = false, bool save = false)
    {
        hearts = Mathf.Max(hearts, 0);
        PlayerPrefs.SetInt("Hearts", hearts);

        SaRecovery recovery = SaRecovery.Current;
        if (recovery != null && recovery.Times != hearts)
        {
            recovery.Times = hearts;
        }

        if (saveRecord && SaGameData.ShareInstance != null)
        {
            SaGameData.ShareInstance.SaveOnLocal();
        }
        if (save)
        {
            PlayerPrefs.Save();
        }
        if (SaUIMgr.Current != null)
        {
            SaUIMgr.Current.RefreshUI(RefreshUIType.Hearts);
        }
    }

    /// <summary>
    /// Sets the star total and tells the HUD.
    /// </summary>
    public static void SetStars(int stars)
    {
        PlayerPrefs.SetInt("AllStars", stars);
        if (SaUIMgr.Current != null)
        {
            SaUIMgr.Current.RefreshUI(RefreshUIType.Stars);
        }
    }
    #endregion

    #region scene loaders
    public static void LoadSingleLevel(float delay)
    {
        isSingle = true;
        SceneMgr.Instance.LoadScene(sceneSingleLevel, delay);
    }

    /// <summary>
    /// The chapter is the map: the level list's home button and the menu's single button both
    /// lead to it, through the intro story while the tutorial is not finished.
    /// </summary>
    public static void LoadSingleChapter(float delay)
    {
        if (PlayerPrefs.GetInt("Guided") == 0)
        {
            isSingle = true;
            SceneMgr.Instance.LoadScene(sceneSingleStory, delay);
        }
        else
        {
            LoadSingleLevel(delay);
        }
    }

    /// <summary>
    /// Starts levelNO through the loading scene; the level begins with no revives used, no coins
    /// eaten and the ball touchable.
    /// </summary>
    public static void LoadSingleGame(float delay)
    {
        isSingle = true;
        isGuide = false;
        rebornNO = 0;
        eatCoins = 0;
        canTouchBall = true;
        SceneMgr.Instance.LoadScene(sceneSingleLoading, delay);
    }

    public static void LoadSingleGuide()
    {
        isSingle = true;
        isGuide = true;
        SceneMgr.Instance.LoadScene(sceneSingleGuide);
    }

    public static void LoadGuide()
    {
        isSingle = false;
        isGuide = true;
        SceneMgr.Instance.LoadScene(sceneGuide);
    }
    #endregion

    #region child lookups
    /// <summary>
    /// Every descendant of go (active or not) with that name.
    /// </summary>
    public static GameObject[] GetChildrenByName(GameObject go, string name)
    {
        List<GameObject> list = new List<GameObject>();
        AddChildren(go.transform, name, null, list);
        return list.ToArray();
    }

    /// <summary>
    /// Every descendant of t (active or not) with that tag.
    /// </summary>
    public static GameObject[] GetChildrenByTag(Transform t, string tag)
    {
        List<GameObject> list = new List<GameObject>();
        AddChildren(t, null, tag, list);
        return list.ToArray();
    }

    /// <summary>
    /// The first descendant of go (active or not) with that name, or null.
    /// </summary>
    public static GameObject GetChildByName(GameObject go, string name)
    {
        GameObject[] children = GetChildrenByName(go, name);
        return children.Length > 0 ? children[0] : null;
    }

    /// <summary>
    /// The top object of go's hierarchy (go itself when it has no parent).
    /// </summary>
    public static GameObject GetRootGO(GameObject go)
    {
        Transform t = go.transform;
        while (t.parent != null)
        {
            t = t.parent;
        }
        return t.gameObject;
    }

    private static void AddChildren(Transform t, string name, string tag, List<GameObject> list)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if ((name != null && child.name == name) || (tag != null && child.gameObject.tag == tag))
            {
                list.Add(child.gameObject);
            }
            AddChildren(child, name, tag, list);
        }
    }
    #endregion

    #region geometry
    /// <summary>
    /// Whether a circle at pos reaches past the board's edge (mapWidth x mapHeight around the
    /// origin) in the arena and the tutorials. A single-mode level has no such edge: its own
    /// border colliders end the ball.
    /// </summary>
    public static bool IsExceedBorder(Vector3 pos, float radius)
    {
        if (isSingle && !isGuide)
        {
            return false;
        }
        float halfWidth = mapWidth * 0.01f / 2f;
        float halfHeight = mapHeight * 0.01f / 2f;
        return pos.x - radius < -halfWidth || pos.x + radius > halfWidth
            || pos.y - radius < -halfHeight || pos.y + radius > halfHeight;
    }

    /// <summary>
    /// Whether the CircleCollider2D at t truly overlaps other's shape: circle against circle, or
    /// against a box turned with its transform; any other collider by its bounds. Touching counts.
    /// </summary>
    public static bool IsCollideCircle(Transform t, Collider2D other)
    {
        CircleCollider2D circle = t.GetComponent<CircleCollider2D>();
        Vector2 center = circle.bounds.center;
        float radius = circle.radius * MaxScale(t);

        CircleCollider2D otherCircle = other as CircleCollider2D;
        if (otherCircle != null)
        {
            Vector2 otherCenter = otherCircle.bounds.center;
            float distance = Vector2.Distance(center, otherCenter);
            float reach = radius + otherCircle.radius * MaxScale(otherCircle.transform);
            return distance < reach || Mathf.Approximately(distance, reach);
        }

        BoxCollider2D box = other as BoxCollider2D;
        if (box != null)
        {
            // The box's unturned rectangle: its bounds are centred on it, its size is scaled, and
            // its transform's angle turns it (Math2d takes radians).
            Transform boxTransform = box.transform;
            Vector3 size = new Vector3(box.size.x * Mathf.Abs(boxTransform.lossyScale.x), box.size.y * Mathf.Abs(boxTransform.lossyScale.y), 0f);
            Bounds rect = new Bounds(box.bounds.center, size);
            return Math2d.IsCircleIntersectRectangle(center, radius, ref rect, boxTransform.eulerAngles.z * Mathf.Deg2Rad);
        }

        Bounds bounds = other.bounds;
        return Math2d.IsCircleIntersectRectangle(center, radius, ref bounds, 0f);
    }

    private static float MaxScale(Transform t)
    {
        return Mathf.Max(Mathf.Abs(t.lossyScale.x), Mathf.Abs(t.lossyScale.y));
    }
    #endregion

    #region level, skins, needs, ads
    /// <summary>
    /// The level's name as the level buttons show it: its number.
    /// </summary>
    public static string GetLevelString()
    {
        return levelNO.ToString();
    }

    /// <summary>
    /// The shop slot of the first skin, in slot order, that is not owned yet and that the player's
    /// coins can buy; 0 when there is none (slot 0 holds skin 0, which is always owned).
    /// </summary>
    public static int GetNewSkinIndex()
    {
        int coins = PlayerPrefs.GetInt("PlayerCoin");
        int newSlot = 0;
        for (int i = 1; i < singleSkinCoins.Length; i++)
        {
            int slot = PlayerPrefs.GetInt("SkinPos" + i);
            bool isOpen = PlayerPrefs.GetInt("SkinOpen" + i) == 1;
            if (slot > 0 && slot < singleSkinCoins.Length && !isOpen && coins >= singleSkinCoins[slot])
            {
                if (newSlot == 0 || slot < newSlot)
                {
                    newSlot = slot;
                }
            }
        }
        return newSlot;
    }

    /// <summary>
    /// Fills the current level's first two needs (diamonds of each kind, then moonstones, then
    /// crystals, as its LevelData asks) with their counts, kinds and icons. A second count of 0
    /// means the level has only one need.
    /// </summary>
    public static void SetNeedData(ref int needNum1, ref NeedType propType1, Image needImg1, ref int needNum2, ref NeedType propType2, Image needImg2)
    {
        LevelData levelData = SingleManager.Instance.GetLevelData();
        List<NeedType> types = new List<NeedType>();
        List<int> nums = new List<int>();
        for (int i = 0; i < levelData.diamonds.Length && i < 3; i++)
        {
            if (levelData.diamonds[i] > 0)
            {
                types.Add(NeedType.Diamond1 + i);
                nums.Add(levelData.diamonds[i]);
            }
        }
        if (levelData.moonStone > 0)
        {
            types.Add(NeedType.MoonStone);
            nums.Add(levelData.moonStone);
        }
        if (levelData.crystal > 0)
        {
            types.Add(NeedType.Crystal);
            nums.Add(levelData.crystal);
        }

        if (types.Count > 0)
        {
            needNum1 = nums[0];
            propType1 = types[0];
            needImg1.sprite = GetNeedSprite(types[0]);
        }
        if (types.Count > 1)
        {
            needNum2 = nums[1];
            propType2 = types[1];
            needImg2.sprite = GetNeedSprite(types[1]);
        }
    }

    private static Sprite GetNeedSprite(NeedType type)
    {
        SaUIMgr uiMgr = SaUIMgr.Current;
        if (type == NeedType.MoonStone)
        {
            return uiMgr.moonStoneSp;
        }
        if (type == NeedType.Crystal)
        {
            return uiMgr.crystalSp;
        }
        int index = type - NeedType.Diamond1;
        return index < uiMgr.diamondsSp.Length ? uiMgr.diamondsSp[index] : null;
    }

    public static bool IsMapShowBanner()
    {
        return !Platform.IsNoADs() && SaGameConfig.Current.GetIsMapBannerOn();
    }

    public static bool IsGameShowBanner()
    {
        return !Platform.IsNoADs() && SaGameConfig.Current.GetIsGameBannerOn();
    }

    public static bool IsNativeAD()
    {
        return SaNativeDlg.HasNativeAd(true);
    }
    #endregion
}
