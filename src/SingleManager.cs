/*
 * Runs one level of play. Awake registers the static Instance, adds Player to the "player" object
 * and loads the first sublevel prefab; a coroutine then loads the rest one per frame, placing each
 * at an offset from the last. Start sets up the banner, title, best percentage and music, and
 * Update redraws progress and, once timing is on, re-checks bottom lines every second. DoGameOver
 * writes the win or loss results to PlayerPrefs and schedules the result dialogs. Reborn moves the
 * ball back to the nearest reborn line and re-evaluates lines and props against its new height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Rect = UnityEngine.Rect;

public class SingleManager : MonoBehaviour {
	#region public variable
	private const float grassSize = 1f;
	/// <summary>
	/// Spacing between grid tiles in SpawnLevel; half of it is the danger margin in
	/// RefreshBottomLines.
	/// </summary>
	private const float gridSize = 4f;
	
	public static SingleManager Instance;
	[HideInInspector] public bool isEditor = false;
	public ArtText titleNum;
	public ArtText bestNum;
	public ArtText percentNum;
	public GameObject percentFg;
	public GameObject mainCamera;
	public GameObject hintBg;
	public GameObject farPosPrefab;
	public GameObject ballLightPrefab;
	public GameObject[] gridPrefabs;
	public GameObject goldCoinPrefab;

	public AudioClip singleSound;
	public AudioClip jumpSound;
	public AudioClip scoreSound;
	public AudioClip propSound;
	public AudioClip eatCoinSound;
	public AudioClip killSound;
	public AudioClip injureSound;
	public AudioClip deadSound;
	
	private GameObject canvas;
	
	private GameObject player;
	private Ball playerBall;

	private GameObject semiBlacks;

	/// <summary>
	/// propList keeps props removed with recycle, so RefreshProp can enable them again after a
	/// reborn.
	/// </summary>
	[HideInInspector] public List<GameObject> ballList = new List<GameObject>();
	[HideInInspector] public List<GameObject> bulletList = new List<GameObject>();
	[HideInInspector] public List<GameObject> obstacleList = new List<GameObject>();
	[HideInInspector] public List<GameObject> propList = new List<GameObject>();
	
	/// <summary>
	/// Stops Update and makes a second DoGameOver call a no-op; Reborn clears it.
	/// </summary>
	[HideInInspector] public bool isGameOver = false;
	[HideInInspector] public bool timing = false;
	private float timer;

	public Image goldIcon;

	private List<GameObject> levelList = new List<GameObject>();
	/// <summary>
	/// 1-based index of the last loaded sublevel, used in the prefab path
	/// "levels/lv{levelNO}-{levelNum}".
	/// </summary>
	private int levelNum;
	/// <summary>
	/// World position where the next sublevel is placed.
	/// </summary>
	private float levelX;
	private float levelY;
	/// <summary>
	/// Overwritten by each SpawnLevel, so once loading ends, ballY, direction and ballColor come
	/// from the last sublevel.
	/// </summary>
	private LevelData levelData;
	/// <summary>
	/// Sum of offsetY over every loaded sublevel; it is the denominator of the progress percentage.
	/// </summary>
	private float totalHeight;
	
	private List<Vector3> rebornPosList = new List<Vector3>();

	[HideInInspector] public bool showBanner = true;
	#endregion


	/// <summary>
	/// The order matters: player and playerBall must exist before SpawnLevel calls SetSpeed, and
	/// the first SpawnLevel must set levelData before _SpawnLevels reads subLevels.
	/// </summary>
	void Awake() {
		Instance = this;
		Application.targetFrameRate = 60;
		canvas = GameObject.Find("Canvas");
		player = GameObject.Find("player");
		player.AddComponent<Player>();
		playerBall = player.GetComponent<Ball>();
		
		player.transform.Find("name").gameObject.SetActive(false);
		player.transform.Find("life").gameObject.SetActive(false);
		
		SpawnLevel();
		StartCoroutine(_SpawnLevels());

		// Before any star is earned, a marker is placed at the farthest point from an earlier
		// failure; (0,0) means nothing is saved, as in DoGameOver.
		if (PlayerPrefs.GetInt("LevelStar" + Global.levelNO) == 0) {
			float farX = PlayerPrefs.GetFloat("LevelFarX" + Global.levelNO);
			float farY = PlayerPrefs.GetFloat("LevelFarY" + Global.levelNO);
			if (farX != 0 || farY != 0) {
				GameObject farPos = Instantiate(farPosPrefab) as GameObject;
				farPos.transform.position = new Vector3(farX, farY, 0);
			}
		}
	}
	
	/// <summary>
	/// subLevels comes from the most recently loaded sublevel. With subLevels 3, Awake loads
	/// sublevel 1 and this loop loads 2 and 3 on later frames.
	/// </summary>
	IEnumerator _SpawnLevels() {
		while (levelNum < levelData.subLevels) {
			yield return new WaitForSeconds(0);
			SpawnLevel();
		}
	}

	private void SetGuideArrowsActive(bool isActive) {
	}

	/// <summary>
	/// Raises the click up event.
	/// </summary>
	public void OnClickUp() {
		playerBall.JumpUp();
	}

	public void OnPause() {
		SaUIMgr.Current.PlayButtonSound();
		SaUIMgr.Current.ShowPause();
		// A timeScale of 0 freezes deltaTime-driven movement and WaitForSeconds waits until it is
		// raised again.
		Time.timeScale = 0;
	}
	
	#region Start, MusicStart, OnEnable, OnDisable, OnIabPurchaseFinished
	void Start() {
		SaGameConfig.Current.OnGameStart(Global.levelNO);
		showBanner = Global.IsGameShowBanner();
		// On levels 1–3, 7 and 19 the banner is suppressed until the LevelGuided flag is set.
		if (Global.levelNO <= 3 || Global.levelNO == 7 || Global.levelNO == 19) {
			if (PlayerPrefs.GetInt("LevelGuided" + Global.levelNO) == 0) showBanner = false;
		}
		if (showBanner) {
			string bannerToken = DGSta.GetToken(SaStaRecord.ad_banner_game, Global.levelNO);
			SaStaRecord.ShowAD(true, false, bannerToken, SaStaBannerTracker.Banner);
		} else {
			SaStaRecord.ShowAD(false, false, string.Empty, SaStaBannerTracker.Banner);
		}
		GameObject banner = canvas.transform.Find("banner").gameObject;
		// The panel is 5 units taller than the reported ad height, so the layout keeps room for
		// the ad.
		banner.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, DDJni.GetAdHeight() + 5);
		banner.SetActive(showBanner);

		titleNum.text = Global.GetLevelString();

		int bestPercent = PlayerPrefs.GetInt("LevelPercent" + Global.levelNO);
		bestNum.text = bestPercent + "%";

		RefreshProgress();

		StartCoroutine(_PlayMusic());
	}

	void OnEnable() {
		Platform.UnityMessenger.eventIabPurchaseFinished += OnIabPurchaseFinished;
	}

	void OnDisable() {
		Platform.UnityMessenger.eventIabPurchaseFinished -= OnIabPurchaseFinished;
	}

	/// <summary>
	/// A null error means the purchase succeeded, and only then is the banner panel hidden.
	/// </summary>
	void OnIabPurchaseFinished(string sku, string error) {
		if (error == null) {
			GameObject banner = canvas.transform.Find("banner").gameObject;
			banner.SetActive(false);
		}
	}

	IEnumerator _PlayMusic() {
		yield return new WaitForSeconds(0.2f);

		MusicStatus ms = canvas.GetComponent<MusicStatus>();
		ms.PlayMusic();
	}
	#endregion
	
	public LevelData GetLevelData() {
		return levelData;
	}
	
	#region XX
	public void HideHint() {
		hintBg.SetActive(false);
	}
	
	public void MoveDeadline() {
	}

	public void StartTiming() {
		timing = true;
	}
	#endregion
	
	#region Level Spawn
	private void SpawnLevel() {
		levelNum++;
		// Resources.Load returns null for a missing path, and Instantiate then throws, which stops
		// the spawn loop.
		GameObject go = Instantiate(Resources.Load("levels/lv" + Global.levelNO + "-" + levelNum)) as GameObject;
		go.transform.position = new Vector3(levelX, levelY, 0);
		levelData = go.GetComponent<LevelData>();
		totalHeight += levelData.offsetY;
		// Each sublevel sets the ball speed, so the last one loaded wins.
		playerBall.SetSpeed(levelData.ballSpeed);
		
		levelList.Add(go);
		GameObject[] lines = Global.GetChildrenByName(go, "bottomLine");
		for (int i = 0; i < lines.Length; i++) {
			// Only the first sublevel's bottom lines start visible; RefreshBottomLines shows the
			// others.
			lines[i].SetActive(levelNum == 1);
		}
		
		for (int i = 0; i < 2; i++) { //Spawn Grids
			// gridBox1 children get gridPrefabs[0] and gridBox2 children get gridPrefabs[1].
			GameObject[] gridBoxes = Global.GetChildrenByName(go, "gridBox" + (i + 1));
			for (int m = 0; m < gridBoxes.Length; m++) {
				Transform gridBox = gridBoxes[m].transform;
				BoxCollider2D bc = gridBox.GetComponent<BoxCollider2D>();
				// Each bound is moved in by 2 (half a tile), so tile centres fall inside the
				// collider. Example: centre x 0, size 12 gives minX -4 and maxX 4, so tiles go at
				// -4, 0 and 4.
				float minX = gridBox.localPosition.x + bc.center.x - bc.size.x / 2 + 2;
				float maxX = gridBox.localPosition.x + bc.center.x + bc.size.x / 2 - 2;
				float minY = gridBox.localPosition.y + bc.center.y - bc.size.y / 2 + 2;
				float maxY = gridBox.localPosition.y + bc.center.y + bc.size.y / 2 - 2;
				
				// A box less than 4 across yields no tiles on that axis.
				for (float gridX = minX; gridX <= maxX; gridX += gridSize) {
					for (float gridY = minY; gridY <= maxY; gridY += gridSize) {
						AddGrid(gridPrefabs[i], go.transform, gridX, gridY);
					}
				}
			}
		}
		
		// Only looping sublevels with a direction move the origin; otherwise the next sublevel is
		// placed at the same position.
		if (levelData.isLoop && levelData.direction != LevelDir.None) {
			levelX += levelData.offsetX;
			levelY += levelData.offsetY;
		}
		
		GameObject[] speeds = Global.GetChildrenByTag(go.transform, "Speed");
		for (int i = 0; i < speeds.Length; i ++) {
			// Alpha 0 makes the speed zones invisible while the objects stay active.
			speeds[i].GetComponent<SpriteRenderer>().color = new Color32(0, 0, 0, 0); //隐藏速度区域
		}
		
		//Hide All Arrows except the first level if it's not the first Play.
		if (Global.levelNO >= 1 && Global.levelNO <= 5) {
			bool levelGuided = PlayerPrefs.GetInt("LevelGuided" + Global.levelNO) != 0;
			GameObject[] arrowses = Global.GetChildrenByName(go, "arrows"); //隐藏段落箭头
			for (int i = 0; i < arrowses.Length; i ++) {
				// Arrows are destroyed in every sublevel after the first, and in the first too
				// once the level is guided, unless isEditor is set.
				if (levelNum > 1 || (levelGuided && !isEditor)) {
					Destroy(arrowses[i]);
				}
			}
		}
	}
	
	#endregion
	
	#region Set & Remove
	private void SetTouchBall(bool canTouch) {
		Global.canTouchBall = canTouch;
		hintBg.SetActive(canTouch);
	}
	
	/// <summary>
	/// A line counts as danger at or below half a tile under the player; with the player at y 10,
	/// that is lines at y 8 or lower. By default lines are only turned on, and Reborn passes true
	/// so lines above the new position are hidden again.
	/// </summary>
	private void RefreshBottomLines(bool canHideAgain = false) {
		for (int j = 0; j < levelList.Count; j++) {
			GameObject[] lines = Global.GetChildrenByName(levelList[j].gameObject, "bottomLine");
			for (int i = 0; i < lines.Length; i++) {
				bool isDanger = (lines[i].transform.position.y <= player.transform.position.y - gridSize / 2);
				if (canHideAgain) {
					lines[i].SetActive(isDanger);
				} else {
					if (isDanger) {
						lines[i].SetActive(true);
					}
				}
			}
		}
	}
	
	private void AddGrid(GameObject gridPrefab, Transform parent, float x, float y) {
		GameObject go = Instantiate(gridPrefab) as GameObject;
		// The local position is set before parenting with worldPositionStays false, so x and y end
		// up as offsets inside the sublevel.
		go.transform.localPosition = new Vector3(x, y, 0);
		go.transform.SetParent(parent, false);
	}
	
	public void RecycleObstacle(GameObject obstacle, List<Collider2D> colliderList) {
		RemoveGO(obstacle, obstacleList);
	}
	
	/// <summary>
	/// Only the first match is removed and deactivated; an object not in the list is left active.
	/// The break stops iteration over the list that was just shortened.
	/// </summary>
	private void RemoveGO(GameObject go, List<GameObject> goList) {
		for (int i = 0; i < goList.Count; i++) {
			if (go == goList[i]) {
				goList.Remove(go);
				go.SetActive(false);
				break;
			}
		}
	}

	/// <summary>
	/// Recycled props stay in propList after they are enabled again, so they can be recycled and
	/// restored once more.
	/// </summary>
	private void RefreshProp() { //Refresh props after reborn
		for (int i = 0; i < propList.Count; i ++) {
			if (propList[i].transform.position.y >= player.transform.position.y) {
				propList[i].SetActive(true);
			}
		}
	}

	/// <summary>
	/// With recycle set, the prop is added to propList only if it is not already there. The prop is
	/// deactivated either way.
	/// </summary>
	public void RemoveProp(GameObject prop, bool recycle = false) {
		if (recycle) {
			bool got = false;
			for (int i = 0; i < propList.Count; i ++) {
				if (prop == propList[i]) {
					got = true;
					break;
				}
			}
			if (!got) {
				propList.Add(prop);
			}
		}
		prop.SetActive(false);
	}
	
	/// <summary>
	/// Only props tagged GoldCoin spawn a UI copy; it flies toward goldIcon with velocity equal to
	/// distance over tm, shrinks toward 0.2 scale, and is destroyed after tm seconds. Other props
	/// are just removed.
	/// </summary>
	public void CollectProp(GameObject prop, bool recycle = false) {
		GameObject go = null;
		Vector3 dest = Vector3.zero;
		if (prop.CompareTag("GoldCoin")) {
			go = goldCoinPrefab;
			dest = goldIcon.transform.position;
		}

		RemoveProp(prop, recycle);

		if (go != null) {
			GameObject obj = Instantiate(go) as GameObject;
			obj.transform.SetParent(canvas.transform, false);
			Motion motion = obj.AddComponent<Motion>();
			float tm = 1f;
			motion.velocity = (dest - obj.transform.position) / tm;
			ScaleAction sa = obj.AddComponent<ScaleAction>();
			sa.scaleTime = tm;
			sa.scaleTo = 0.2f;
			sa.times = -1;
			sa.restore = false;
			Destroy(obj, tm);
		}
	}
	#endregion
	
	#region Update, DoGameOver
	void Update () {
		if (isGameOver) return;

		RefreshProgress();
		
		if (timing) {
			timer += Time.deltaTime;
			if (timer >= 1) {
				timer = 0;
				RefreshBottomLines();
			}
		}
	}
	#endregion

	private void RefreshProgress() {
		// Share of totalHeight climbed above the start height. With ballY 0, totalHeight 200 and
		// player y 150, the bar fills to 0.75 and the text shows 75%; the text is capped at 99, so
		// 100% appears only on a win.
		float curPercent = (player.transform.position.y - levelData.ballY) / totalHeight;
		percentFg.GetComponent<Image>().fillAmount = curPercent;
		int curPercentInt = Mathf.Min(Mathf.FloorToInt(curPercent * 100), 99);
		percentNum.text = curPercentInt + "%";
	}

	/// <summary>
	/// A star count above 0 means a win; the default of 0 is a loss.
	/// </summary>
	public void DoGameOver(int star = 0, bool isTimeUp = false) {
		if (isGameOver) return;
		isGameOver = true;
		
		if (SaGameConfig.Current != null)
			SaGameConfig.Current.OnGameEnd(Global.levelNO, star);
		DGSta.OnConsume(SaStaConsume.Hp, 1, Global.levelNO);
		DGSta.OnLevelEnd(Global.levelNO, star > 0);
		if (star > 0) {
			// Level 1 always awards 3 stars.
			if (Global.levelNO == 1) star = 3;
			if (SaGameConfig.Current != null && Global.levelNO == SaGameConfig.Current.GetTapjoyActionLevel()) {
				string actionId = SaGameConfig.Current.GetTapjoyActionId();
				if (actionId != null && actionId.Length > 0) {
					SaStaAdjust.OnTapjoyActionComplete();
					DDJni.TapjoyActionComplete(actionId);
				}
			}
			playerBall.state = Ball.BallState.None;
			GameObject light = Instantiate(ballLightPrefab) as GameObject;
			light.transform.localPosition = Vector3.zero;
			light.transform.SetParent(player.transform, false);
			percentNum.text = "100%";
			
			PlayerPrefs.SetInt("LevelPercent" + Global.levelNO, 100);
			
			int levelStar = PlayerPrefs.GetInt("LevelStar" + Global.levelNO);
			if (star > levelStar) {
				PlayerPrefs.SetInt("LevelStar" + Global.levelNO, star);
				int allStars = PlayerPrefs.GetInt("AllStars");
				// AllStars grows only by the improvement: going from 1 star to 3 adds 2.
				Global.SetStars(allStars + star - levelStar);
			}
			
			int latestLevel = PlayerPrefs.GetInt("LatestLevel");
			if (Global.levelNO > latestLevel) {
				PlayerPrefs.SetInt("LatestLevel", Global.levelNO);
			}
			
			StartCoroutine(_ShowWin(star));
		} else {
			SaStaAdjust.OnLevelFails();
			if (isTimeUp) {
				playerBall.SetLife(0);
			}
			
			int hearts = PlayerPrefs.GetInt("Hearts");
			// The heart lost here is given back in Reborn.
			Global.SetHearts(hearts - 1, true, true);
			
			StartCoroutine(_ShowLose());
			
			int lastPercent = PlayerPrefs.GetInt("LevelPercent" + Global.levelNO);
			// The same percentage as RefreshProgress, capped at 99, kept only if it beats the
			// stored best.
			int curPercent = Mathf.Min(Mathf.FloorToInt((player.transform.position.y - levelData.ballY) * 100 / totalHeight), 99);
			if (curPercent > lastPercent) {
				PlayerPrefs.SetInt("LevelPercent" + Global.levelNO, curPercent);
			}
			
			float savedX = PlayerPrefs.GetFloat("LevelFarX" + Global.levelNO);
			float savedY = PlayerPrefs.GetFloat("LevelFarY" + Global.levelNO);
			float crtX = player.transform.position.x;
			float crtY = player.transform.position.y;
			bool needSave = false;
			// The position is saved when none is stored, when the sublevel does not move, or when
			// the player got further along its direction. With direction Up and a saved y of 30,
			// reaching y 45 is saved.
			if (savedX == 0 && savedY == 0) { //尚未保存
				needSave = true;
			} else if (levelData.direction == LevelDir.None) { //静止岛
				needSave = true;
			} else if (levelData.direction == LevelDir.Up && crtY > savedY) {
				needSave = true;
			} else if (levelData.direction == LevelDir.Down && crtY < savedY) {
				needSave = true;
			} else if (levelData.direction == LevelDir.Left && crtX < savedX) {
				needSave = true;
			} else if (levelData.direction == LevelDir.Right && crtX > savedX) {
				needSave = true;
			}
			if (needSave) {
				PlayerPrefs.SetFloat("LevelFarX" + Global.levelNO, crtX);
				PlayerPrefs.SetFloat("LevelFarY" + Global.levelNO, crtY);
			}
			
			//保存ReLine高度
			Vector3 nearestPos = GetNearestPos();
			float nearestY = nearestPos.y;
			float recordY = PlayerPrefs.GetFloat("LevelRecordY" + Global.levelNO);
			// The record only rises, and never to the start height itself.
			if (nearestY > recordY && nearestY > levelData.ballY) {
				PlayerPrefs.SetFloat("LevelRecordY" + Global.levelNO, nearestY);
			}
		}
	}

	IEnumerator _ShowWin(int star) {
		yield return new WaitForSeconds(1);
		canvas.audio.Stop();
		Global.gameResult = GameResult.Win;
		SaUIMgr.Current.ShowWin(star, SaNativeDlg.HasNativeAd(true));
	}

	IEnumerator _ShowLose() {
		yield return new WaitForSeconds(1.5f);
		canvas.audio.Stop();
		Global.gameResult = GameResult.Lose;
		
		// The revive dialog is offered only while no coin revive or refusal has been counted (a
		// video revive is not); after that the loss screen is shown directly.
		if (Global.rebornNO == 0) {
			bool nativead = SaGameConfig.Current.GetIsGameoverNativeAdOn() && SaNativeDlg.HasNativeAd(true);
			if (PlayerPrefs.GetInt("GuidedReborn") == 0) {
				SaUIMgr.Current.ShowReborn(false, nativead);
			} else {
				SaUIMgr.Current.ShowReborn(false, nativead);
			}	
		} else {
			ShowLose();
		}
		
	}

	/// <summary>
	/// When the interstitial-only setting is on and the level has an interstitial, the lose screen
	/// opens without a native ad.
	/// </summary>
	public void ShowLose() {
		if (SaGameConfig.Current.GetIsInterOnlyOn() &&
			SaGameConfig.Current.IsInterstitialOn(Global.levelNO)) {
			SaUIMgr.Current.ShowLose(false);
		} else {
			bool nativead = SaGameConfig.Current.GetIsGameoverNativeAdOn() && SaNativeDlg.HasNativeAd(true);
			SaUIMgr.Current.ShowLose(nativead);
		}
	}

	#region IsRebornPosFind, GetNearestPos, Reborn
	private bool IsRebornPosFind() {
		Vector3 nearestPos = GetNearestPos();
		bool found = false;
		for (int i = 0; i < rebornPosList.Count; i++) {
			// Vector3 == in Unity compares with a small tolerance, not exact float equality.
			if (rebornPosList[i] == nearestPos) {
				found = true;
				break;
			}
		}
		return found;
	}
	
	/// <summary>
	/// Starts from (0, ballY, 0) and keeps a strictly closer "RebornLine" object only if it lies
	/// behind the player for the level direction: below for Up, above for Down, right of the player
	/// for Left, left for Right. With no direction any closer line qualifies, and if none does, the
	/// start point is returned.
	/// </summary>
	private Vector3 GetNearestPos() {
		Vector3 bornPos = player.transform.position;
		Vector3 nearestPos = new Vector3(0, levelData.ballY, 0);
		GameObject[] dbLines = GameObject.FindGameObjectsWithTag("RebornLine");
		for (int i = 0; i < dbLines.Length; i++) {
			Vector3 lnPos = dbLines[i].transform.position;
			if (Vector3.Distance(lnPos, bornPos) < Vector3.Distance(nearestPos, bornPos)) {
				if (levelData.direction == LevelDir.Up) {
					if (lnPos.y < bornPos.y) {
						nearestPos = lnPos;
					}
				} else if (levelData.direction == LevelDir.Down) {
					if (lnPos.y > bornPos.y) {
						nearestPos = lnPos;
					}
				} else if (levelData.direction == LevelDir.Left) {
					if (lnPos.x > bornPos.x) {
						nearestPos = lnPos;
					}
				}else if (levelData.direction == LevelDir.Right) {
					if (lnPos.x < bornPos.x) {
						nearestPos = lnPos;
					}
				} else {
					nearestPos = lnPos;
				}
			}
		}
		return nearestPos;
	}

	public int GetRebornPrice() {
		int rebornNO = Global.rebornNO;
		// The price grows with each counted revive: 100, then 200, then 300.
		return (rebornNO + 1) * 100;
	}
	
	public void Reborn(RebornType rebornType = RebornType.None, int value = 1) {
		isGameOver = false;
		canvas.GetComponent<MusicStatus>().PlayMusic();
		
		int hearts = PlayerPrefs.GetInt("Hearts");
		Global.SetHearts(hearts + 1, true, false);
		
		if (rebornType == RebornType.Coin) {
			DGSta.OnConsume(SaStaConsume.Coins, value, Global.levelNO);
		} else if (rebornType == RebornType.Video) {
			DGSta.OnConsume(SaStaConsume.Video, value, Global.levelNO);
		}
		
		player.SetActive(true);
		playerBall.state = Ball.BallState.None;
		playerBall.SetLife(1);
		playerBall.SetSuper(2);
		playerBall.SetColor(levelData.ballColor);
		
		Vector3 nearestPos = GetNearestPos();
		// The player is moved before RefreshBottomLines and RefreshProp, because both compare
		// against the player's new height.
		player.transform.position = nearestPos;
		RefreshBottomLines(true);
		RefreshProp();
	}
	#endregion
	
	public void PlayJumpSound() {
	}
	
	public void PlayScoreSound() {
	}
	
	public void PlayPropSound() {
	}
	
	public void PlayEatCoinSound() {
	}
	
	public void PlayKillSound() {
	}
	
	public void PlayInjureSound() {
	}
	
	public void PlayDeadSound() {
	}
}
