/*
 * Runs the main menu. On start it requests a banner, shows the start interstitial when a config
 * exists, shows or hides the more-games button, runs first-launch setup and draws the sound and
 * music toggles. Update opens the exit dialog on the back key and, while the more button is
 * hidden, rechecks it once per second. Sound and music settings are stored as 0 or 1 under
 * "NoSound" and "NoMusic" and used directly as indices into their sprite arrays, so each array
 * needs two entries.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using static Platform;

public class SingleMain : MonoBehaviour {
    public GameObject moreButton;
    public GameObject resetButton;
    public GameObject testButton;
    public Image soundImage;
    public Sprite[] soundSprites;
    public Image musicImage;
    public Sprite[] musicSprites;
    private ScaleAction fbScale;
    private float timer = 0;


    void Start(){
        SaStaRecord.ShowAD(false, false, string.Empty, SaStaBannerTracker.Banner);

        if (null != SaGameConfig.Current) {
            SaGameConfig.Current.ShowStartInterstitial();
        }

        RefreshMoreButton();
        InitGame();
        SetSoundImage();
        SetMusicImage();
    }

    void Update() {
        // The back key opens the exit dialog, unless it is open already.
        if (Input.GetKeyDown(KeyCode.Escape) && Exit.current == null) {
            SaUIMgr.Current.ShowExit(SaNativeDlg.HasNativeAd(true));
        }
        // The button is polled only while hidden; once shown, it stays up and the timer stops
        // advancing.
        if (!moreButton.activeSelf) {
            timer += Time.deltaTime;
            if (timer >= 1) {
                timer = 0;
                RefreshMoreButton();
            }
        }
    }

    private void RefreshMoreButton() {
        bool isShow = SaAppConfig.GetIsMoreGame() && DDJni.HasMore();
        moreButton.SetActive(isShow);
        if (isShow) {
            SaStaRecord.OnUIShow(SaStaRecord.ui_more);
        }
    }

    private void InitGame() {
        // On first launch the flag is set and the player gets 10 hearts.
        if (PlayerPrefs.GetInt("InitedGame") == 0) {
            PlayerPrefs.SetInt("InitedGame", 1);
            Global.SetHearts(10, true, true);
        }
        // This shuffles skins 1 to n−1 into distinct grid positions 1 to n−1, where n is the
        // length of singleSkinCoins. Each pick removes its position, so no two skins share one.
        // Skin 0 has no key and reads 0, keeping the first slot. For example, n = 4 gives skins
        // 1–3 a permutation of 1–3.
        if (PlayerPrefs.GetInt("InitedSkinPos") == 0) {
            PlayerPrefs.SetInt("InitedSkinPos", 1);
            List<int> posList = new List<int>();
            for (int i = 1; i < Global.singleSkinCoins.Length; ++i) {
                posList.Add(i);
            }
            for (int i = 1; i < Global.singleSkinCoins.Length; ++i) {
                int posRandom = Random.Range(0, posList.Count);
                PlayerPrefs.SetInt("SkinPos" + i, posList[posRandom]);
                posList.RemoveAt(posRandom);
            }
        }
    }

    public void OnGuide() {
        SaUIMgr.Current.PlayButtonSound();

        Global.LoadSingleGuide();
    }

    public void OnSingle() {
        SaUIMgr.Current.PlayButtonSound();

        Global.LoadSingleChapter(0.2f);
    }

    public void OnMore() {
        SaUIMgr.Current.PlayButtonSound();

        DDJni.ShowMore(string.Empty);
        SaStaRecord.OnUIClick(SaStaRecord.ui_more);
    }

    public void OnFacebook() {
    }

    public void OnReset() {
        SaUIMgr.Current.PlayButtonSound();

        // Every saved key is wiped, settings and flags included. InitGame then repeats
        // first-launch setup because its flags now read 0.
        PlayerPrefs.DeleteAll();
        InitGame();
    }

    public void OnTest() {
        SaUIMgr.Current.PlayButtonSound();

        //for test
        PlayerPrefs.SetInt("LatestLevel", 10);
        PlayerPrefs.SetInt("AllStars", 30);
        for (int i = 1; i <= 10; ++i) {
            PlayerPrefs.SetInt("LevelStar" + i, 3);
        }
        for (int i = 1; i <= Global.missionContents.Length; ++i) {
            PlayerPrefs.SetInt("MissionOpen" + i, 1);
            PlayerPrefs.SetInt("MissionFinish" + i, 0);
        }
    }

    public void OnShop() {
        SaUIMgr.Current.PlayButtonSound();

        SaUIMgr.Current.ShowShop(SingleShopType.Prop, null);
    }

    public void OnMusic() {
        SaUIMgr.Current.PlayButtonSound();

        int musicIndex = PlayerPrefs.GetInt("NoMusic");
        // This flips 0 and 1. A value of 0 means music is on, so the clip starts playing; 1 stops
        // it.
        musicIndex = (musicIndex + 1) % 2;
        PlayerPrefs.SetInt("NoMusic", musicIndex);
        SetMusicImage();
        if (gameObject.audio != null) {
            if (musicIndex == 0) {
                if (!gameObject.audio.isPlaying) {
                    gameObject.audio.Play();
                }
            } else {
                if (gameObject.audio.isPlaying) {
                    gameObject.audio.Stop();
                }
            }
        }
    }

    private void SetMusicImage() {
        int musicIndex = PlayerPrefs.GetInt("NoMusic");
        musicImage.sprite = musicSprites[musicIndex];
    }

    public void OnSound() {
        int soundIndex = PlayerPrefs.GetInt("NoSound");
        soundIndex = (soundIndex + 1) % 2;
        PlayerPrefs.SetInt("NoSound", soundIndex);
        SetSoundImage();

        // Unlike the other handlers, the click sound plays after the new setting is saved.
        SaUIMgr.Current.PlayButtonSound();
    }

    private void SetSoundImage() {
        int soundIndex = PlayerPrefs.GetInt("NoSound");
        soundImage.sprite = soundSprites[soundIndex];
    }
}
