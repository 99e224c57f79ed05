/*
 * Builds the scrollable level map by instantiating each map prefab, stacking it upward inside
 * "content" and setting up its numbered level buttons from saved progress and stars. Two instances
 * run side by side. The background one (isBg) keeps only "bg_" children and draws the map images.
 * The foreground one keeps "fg_" children, handles clicks and polls its scroll position in Update.
 * OnScrolled copies the foreground y to the background content, and a successful purchase restacks
 * the maps.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelPanel : MonoBehaviour
{
    public bool isBg; //是否为背景
    public Sprite nextSp; //下一关的按钮图片
    public Sprite openedSp; //已通关的按钮图片
    public Sprite unopenSp; //未通关的按钮图片
    /// <summary>
    /// Map prefabs in stacking order; mapLevels and mapOffsetY need an entry for each, and each map
    /// needs fg_button1..N children for its level count.
    /// </summary>
    public GameObject[] mapPrefabs; //地图

    private RectTransform bgRect;
    private RectTransform fgRect;
    private float fgRectY;
    private float timer;
    private bool isScrolling;
    /// <summary>
    /// Levels per map, numbered by the running total startNO: map 1 holds levels 1 to 10 and map 2
    /// holds 11 to 30.
    /// </summary>
    private readonly int[] mapLevels = new int[] { 10, 20 }; //10 20
    private readonly int[] mapOffsetY = new int[2];

    private GameObject spiritButton;
    private GameObject spiritAnim;

    private GameObject targetPanel;

    private void OnEnable()
    {
        Platform.UnityMessenger.eventIabPurchaseFinished += OnIabPurchaseFinished;
    }

    private void OnDisable()
    {
        Platform.UnityMessenger.eventIabPurchaseFinished -= OnIabPurchaseFinished;
    }

    private void OnIabPurchaseFinished(string sku, string error)
    {
        // Only a purchase with no error restacks, and the maps are then placed from y = 0, without
        // the banner-height start that Start uses.
        if (error == null)
        {
            float offsetY = 0f;
            for (int i = 0; i < mapPrefabs.Length; i++)
            {
                GameObject mapGO = transform.Find("content/map" + (i + 1)).gameObject;
                mapGO.transform.localPosition = new Vector3(0f, offsetY, 0f);
                float height = mapGO.GetComponent<RectTransform>().rect.height + mapOffsetY[i];
                offsetY += height;
            }
        }
    }

	// Use this for initialization
	void Start ()
    {
        Transform contentTransform = transform.Find("content");

        bgRect = GameObject.Find("Canvas0/mapPanel/content").GetComponent<RectTransform>();
        fgRect = GameObject.Find("Canvas/mapPanel/content").GetComponent<RectTransform>();
        fgRectY = fgRect.localPosition.y;
        spiritButton = GameObject.Find("Canvas").transform.Find("spiritButton").gameObject;
        spiritAnim = GameObject.Find("Canvas").transform.Find("spiritAnim").gameObject;


        int startNO = 0;
        // Stacking starts above the banner height when the map shows a banner; offsetY ends as the
        // total content height.
        float offsetY = Global.IsMapShowBanner() ? DDJni.GetAdHeight() : 0f;
        // The next playable level: with nothing saved, GetInt returns 0, so level 1 is next.
        int latestNO = PlayerPrefs.GetInt("LatestLevel") + 1;
        float btnPosY = 0f;

        for (int i = 0; i < mapPrefabs.Length; i++)
        {
            GameObject mapGO = Instantiate(mapPrefabs[i]) as GameObject;
            mapGO.name = "map" + (i + 1);
            mapGO.transform.localPosition = new Vector3(0f, offsetY, 0f);
            Rect mapRect = mapGO.GetComponent<RectTransform>().rect;
            float height = mapRect.height + mapOffsetY[i];
            offsetY += height;
            // Parenting with false keeps the localPosition set above instead of converting it from
            // world space.
            mapGO.transform.SetParent(contentTransform, false);
            // Making each later map the first sibling draws it behind the maps added before it.
            mapGO.transform.SetAsFirstSibling();

            for (int j = 1; j <= mapLevels[i]; j++)
            {
                GameObject buttonGO = mapGO.transform.Find("fg_button" + j).gameObject;
                // no is declared inside the loop, so each click listener below captures its own
                // level number.
                int no = startNO + j;
                // Levels past 10 show once level 11 is unlocked.
                buttonGO.SetActive(no <= 10 || latestNO > 10);
                buttonGO.transform.Find("no").GetComponent<ArtText>().text = no.ToString();
                buttonGO.GetComponent<Button>().onClick.AddListener(delegate () { OnButton(no); });
                // With latestNO 7, for example, buttons 1 to 7 respond, 1 to 6 get openedSp, 7
                // gets nextSp and its anim child, and 8 onward get unopenSp.
                buttonGO.GetComponent<Button>().enabled = no <= latestNO;

                if (no > latestNO)
                {
                    buttonGO.GetComponent<Image>().sprite = unopenSp;
                }
                else if (no == latestNO)
                {
                    buttonGO.GetComponent<Image>().sprite = nextSp;
                    // Records the next level's y in content space by adding the map's own offset;
                    // it is used for the starting scroll position below.
                    btnPosY = buttonGO.transform.localPosition.y + buttonGO.transform.parent.localPosition.y;
                }
                else
                {
                    buttonGO.GetComponent<Image>().sprite = openedSp;
                }

                buttonGO.transform.Find("anim").gameObject.SetActive(no == latestNO);

                int starCount = PlayerPrefs.GetInt("LevelStar" + no);
                for (int k = 1; k <= 3; k++)
                {
                    buttonGO.transform.Find("starFg" + k).gameObject.SetActive(starCount >= k);
                }
            }

            startNO += mapLevels[i];

            mapGO.GetComponent<Image>().enabled = isBg;

            foreach (Transform tr in mapGO.transform)
            {
                if (isBg)
                {
                    if (tr.name.Substring(0, 3) != "bg_")
                    {
                        Destroy(tr.gameObject);
                    }
                }
                else
                {
                    if (tr.name.Substring(0, 3) != "fg_")
                    {
                        Destroy(tr.gameObject);
                    }

                    // Until level 10 has a star, the cloud loops in place with MoveLoop; the first
                    // build after that enables its Motion and sets cloudOpen, so every later build
                    // destroys it.
                    if (tr.name == "fg_cloud")
                    {
                        if (PlayerPrefs.GetInt("LevelStar" + 10) > 0)
                        {
                            if (PlayerPrefs.GetInt("cloudOpen") == 0)
                            {
                                PlayerPrefs.SetInt("cloudOpen", 1);
                                tr.gameObject.SetActive(true);
                                tr.GetComponent<Motion>().enabled = true;
                            }
                            else
                            {
                                Destroy(tr.gameObject);
                            }
                        }
                        else
                        {
                            tr.gameObject.SetActive(true);
                            tr.GetComponent<MoveLoop>().enabled = true;
                        }
                    }
                }
            }
        }

        contentTransform.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, offsetY);
        // For next levels 5 to 30 the view scrolls to that button, clamped 480 from either end;
        // e.g. total 3000 and button y 2000 give y -2000, while button y 300 gives -480.
        if (latestNO >= 5 && latestNO <= 30)
        {
            contentTransform.localPosition = new Vector3(0f, -Mathf.Clamp(btnPosY, 480f, offsetY - 480f), 0f);
        }

        if (isBg)
        {
            // Only the background instance refreshes missions, so the refresh runs once per map
            // build.
            SaUIMgr.Current.RefreshMission(0);
        }
	}

    private void OnButton(int no)
    {
        SaUIMgr.Current.PlayButtonSound();
        Global.levelNO = no;
        SaUIMgr.Current.ShowTarget();
    }

    public void OnScrolled()
    {
        // Marks scrolling for Update and keeps the background content at the foreground's y.
        isScrolling = true;
        bgRect.localPosition = new Vector3(0f, fgRect.localPosition.y, 0f);
        spiritButton.SetActive(false);

        GameObject bubbleGO = GameObject.Find("bubbleDialog");
        if (bubbleGO != null)
        {
            Destroy(bubbleGO);
        }
    }

	// Update is called once per frame
    private void Update()
    {
		if (!isBg)
        {
            timer += Time.deltaTime;
            // Samples every 0.1 s; scrolling counts as settled once y moved 10 units or less since
            // the last sample, e.g. from 1200 to 1205.
            if (timer >= 0.1f)
            {
                timer = 0f;
                if (Mathf.Abs(fgRectY - fgRect.localPosition.y) <= 10f && isScrolling)
                {
                    isScrolling = false;
                    GetComponent<ScrollRect>().StopMovement();

                    spiritAnim.SetActive(true);
                    StartCoroutine(_ShowSpirit());
                }
                fgRectY = fgRect.localPosition.y;
            }
        }
	}

    /// <summary>
    /// 更换形象显示
    /// </summary>
    IEnumerator _ShowSpirit()
    {
        yield return new WaitForSeconds(0.5f);

        spiritButton.SetActive(true);
        spiritAnim.SetActive(false);

        // Alternates the emotion between 0 and 1 on each settle, picking jl_normal or jl_happy as
        // a looping animation on track 0.
        Global.spiritEmotionNO = (Global.spiritEmotionNO + 1) % 2;

        SkeletonAnimation spiritEmotion = spiritButton.GetComponentInChildren<SkeletonAnimation>();
        if (spiritEmotion != null && spiritEmotion.state != null)
        {
            spiritEmotion.state.SetAnimation(0, Global.spiritEmotionNO == 0 ? "jl_normal" : "jl_happy", true);
        }
    }
}
