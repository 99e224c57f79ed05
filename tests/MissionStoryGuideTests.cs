/*
 * Drives the single-player map scene through its mission list, story dialogs, guide overlays,
 * spirit bubbles and the tutorial scene, checking scene objects and saved PlayerPrefs after each
 * step. Each test seeds progress keys with Prefs, loads the map with Map, reaches live objects by
 * slash-separated paths through Find, and lets timed animations and dialogs run with Wait. Cells
 * opens the mission popup and returns its rows, and TapThrough clicks the current story dialog
 * until it is gone, so both need the map loaded first. Keys such as MissionOpenN, MissionFinishN,
 * AllStars and LatestLevel carry state from one step of a test to the next.
 */
using System.Linq;
using Spine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionStoryGuideTests : GameTest
{
    // What the mission, name, mission-guide and light-ball prefabs and the Global prefab's icons
    // hold; to move into the scene table's Global prefab.
    static void Prefs(params (string key, int value)[] prefs)
    {
        // Pairs are written in argument order, so a later pair with the same key overwrites an
        // earlier one.
        foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
    }

    static void Map()
    {
        // Reloading the scene makes the map re-read any prefs set since the last load, which later
        // steps use to replay the map with new progress.
        Load(Global.sceneSingleLevel);
    }

    /// <summary>The live object at that path, or null; unlike Find it never makes a placeholder.</summary>
    static GameObject Find(string path)
    {
        // The first segment is looked up scene-wide; every later segment must name a direct child,
        // matched exactly.
        string[] parts = path.Split('/');
        GameObject go = GameObject.Find(parts[0]);
        foreach (string part in parts.Skip(1))
        {
            // The null-conditional chain carries a missing segment through as null instead of
            // throwing, so an absent dialog path yields null.
            go = go?.transform.Cast<Transform>().FirstOrDefault(t => t.name == part)?.gameObject;
        }
        return go;
    }
    /// <summary>
    /// Dereferences Find's result directly, so it throws unless map1 exists; it is only read after
    /// Map.
    /// </summary>
    static Transform Map1 => Find("Canvas0/mapPanel/content/map1").transform;
    /// <summary>
    /// Reads the entry playing on Spine track 0, the track whose animation names the assertions
    /// compare.
    /// </summary>
    static TrackEntry Anim(Transform t, string child) => t.Find(child).GetComponent<SkeletonAnimation>().state.GetCurrent(0);
    /// <summary>
    /// Null whenever no cloned dialog sits under Canvas; TapThrough and the assertions use that to
    /// tell the story has ended.
    /// </summary>
    static Dialog Story => Find("Canvas/prefabDialog(Clone)")?.GetComponent<Dialog>();
    /// <summary>
    /// The content Text holds only the part typed so far, which is how typing and completion are
    /// told apart.
    /// </summary>
    static string StoryText => Find("Canvas/prefabDialog(Clone)/popBox/content").GetComponent<Text>().text;

    static MissionTableViewCell[] Cells()
    {
        // The 0.2s wait lets the popup be instantiated before its rows are read; rows come back in
        // hierarchy order.
        GameHost.Click("Canvas", "OnMission", null);
        Wait(0.2f);
        return Find("Canvas/prefabMission(Clone)/popBox/panel/content").GetComponentsInChildren<MissionTableViewCell>();
    }

    /// <summary>Taps the story dialog until it closes: each line is completed, then advanced.</summary>
    static void TapThrough()
    {
        // Story is re-read on every pass, so the loop stops on the tap that closes the last line.
        while (Story != null)
        {
            Story.OnClick();
            // Gives the dialog a moment to type or swap lines before the next tap.
            Wait(0.1f);
        }
    }

    [Fact]
    public void TheMissionListShowsOpenMissionsAndFinishingOneRestoresItsPartPlaysItsStoryAndOpensTheNext()
    {
        // Level 3 passed with 3 stars; mission 1 is open and finished, and missions 4 and 5 are
        // open but unfinished.
        Prefs(("LatestLevel", 3), ("AllStars", 3), ("MissionOpen1", 1), ("MissionFinish1", 1), ("MissionOpen4", 1), ("MissionOpen5", 1));
        Map();

        MissionTableViewCell[] cells = Cells();
        // missionContents is zero-based, so indices 3 and 4 are missions 4 and 5; the finished
        // mission 1 is not listed.
        Assert.Equal(new[] { Global.missionContents[3], Global.missionContents[4] }, cells.Select(c => c.missionText.text));
        Assert.Equal(new[] { "1", "2" }, cells.Select(c => c.starNum.text));
        Assert.Same(SaUIMgr.Current.missionIcons[4], cells[1].iconImage.sprite);
        Assert.True(cells[1].finishButton.interactable);

        // Finishing mission 5, whose row shows 2 stars, takes AllStars from 3 to 1 and closes the
        // popup.
        cells[1].OnFinish();
        Wait(0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("AllStars"));
        Assert.Equal(1, PlayerPrefs.GetInt("MissionFinish5"));
        Assert.Null(Find("Canvas/prefabMission(Clone)"));
        Assert.NotNull(Map1.Find("bg_fishBad").GetComponent<TintAction>());
        // The restore plays in stages: tint on the bad fish, smoke after about 2s, then the lotus
        // appears with its idle animation queued next.
        Wait(2f);
        Assert.Equal("yan", Anim(Map1, "bg_fishSmoke").AnimationName);
        Wait(1f);
        Assert.Equal("map_1_lotus_appear", Anim(Map1, "bg_fishGood").AnimationName);
        Assert.Equal("map_1_lotus_idle", Map1.Find("bg_fishGood").GetComponent<SkeletonAnimation>().state.GetQueue(0).Single().AnimationName);
        Wait(1.5f);

        // The mission's story dialogs follow the restore; the next mission opens only once they
        // are tapped through.
        Assert.Equal(new[] { 17, 18, 19 }, Story.dialogNOs);
        TapThrough();
        Assert.Equal(1, PlayerPrefs.GetInt("MissionOpen6"));
        Wait(2.5f);
        // Mission 4 stays listed while finished mission 5 gives way to the newly opened mission 6.
        Assert.Equal(new[] { Global.missionContents[3], Global.missionContents[5] }, Cells().Select(c => c.missionText.text));
        NoErrors();
    }

    [Fact]
    public void TheChapterEndDialogsPlayOnceAfterTheChaptersLastMission()
    {
        // All nine missions are open except 7, and all are finished except 7 and 9, so mission 9
        // is the single listed row.
        for (int i = 1; i <= 9; i++) Prefs(("MissionOpen" + i, i == 7 ? 0 : 1), ("MissionFinish" + i, i == 9 || i == 7 ? 0 : 1));
        Prefs(("LatestLevel", 10), ("AllStars", 9));
        Map();

        Cells().Single().OnFinish();
        Wait(5f);
        // Dialog numbers 29 and 30 come before 22 in this sequence.
        Assert.Equal(new[] { 29, 30, 22 }, Story.dialogNOs);
        TapThrough();
        Wait(3f);
        Cells().Single().OnFinish();
        Wait(5f);
        // On the finish that ends the chapter, dialogs 31 and 32 are appended and
        // ChapterEndDialog1 is then saved.
        Assert.Equal(new[] { 23, 24, 31, 32 }, Story.dialogNOs);
        TapThrough();
        Assert.Equal(1, PlayerPrefs.GetInt("ChapterEndDialog1"));

        // Clearing MissionFinish7 allows the same finish to happen again, now with
        // ChapterEndDialog1 already set.
        Prefs(("MissionFinish7", 0));
        Wait(3f);
        Cells().Single().OnFinish();
        Wait(5f);
        // With the flag set, only the mission's own dialogs play.
        Assert.Equal(new[] { 23, 24 }, Story.dialogNOs);
        NoErrors();
    }

    [Fact]
    public void TheMapReappliesEveryFinishedMissionWhenItOpens()
    {
        // All twenty missions are opened and finished before the map loads, so every restoration
        // must be applied on load.
        for (int i = 1; i <= 20; i++) Prefs(("MissionOpen" + i, 1), ("MissionFinish" + i, 1));
        Prefs(("LatestLevel", 10));
        Map();

        Transform map2 = Find("Canvas0/mapPanel/content/map2").transform;
        Assert.Same(SaUIMgr.Current.map1_goodBg_2, Map1.GetComponent<Image>().sprite);
        Assert.Same(SaUIMgr.Current.map2_goodBg, map2.GetComponent<Image>().sprite);
        Assert.False(Map1.Find("bg_floorBad").gameObject.activeSelf);
        Assert.True(Find("Canvas/mapPanel/content/map1/fg_dandelion").activeSelf);
        Assert.True(map2.Find("bg_cactusGood10").gameObject.activeSelf);
        Assert.False(map2.Find("bg_boxBad").gameObject.activeSelf);
        // 21s lets the deer's animations reach the sit pose, and the assertion after it confirms
        // no story dialog opened during the wait.
        Wait(21f);
        Assert.Equal("map_1_deer_sit", Anim(Map1, "bg_deerGood").AnimationName);
        Assert.Null(Story);
        NoErrors();
    }

    [Fact]
    public void APlayerWhoPassedALevelMeetsTheMissionGuideAndLaterTheNextMission()
    {
        // A passed level with stars but no mission keys triggers the mission guide dialog 4.
        Prefs(("LatestLevel", 1), ("AllStars", 3));
        Map();
        Wait(1f);

        Assert.Equal(new[] { 4 }, Story.dialogNOs);
        Assert.False(Find("Canvas/starButton").GetComponent<Star>().tintGO.activeSelf);
        TapThrough();
        Assert.Equal(1, PlayerPrefs.GetInt("MissionOpen1"));
        // The star counter lights at once: the new mission is affordable.
        Assert.True(Find("Canvas/starButton").GetComponent<Star>().tintGO.activeSelf);
        Assert.True(Find("Canvas/semiBlack").activeSelf);
        Assert.True(Find("Canvas/starButton/arrow").activeSelf);
        Assert.Equal("Here has recorded the energy stars you have collected and plot tasks as you challenged the level.", Find("Canvas/prefabGuideNote(Clone)").GetComponent<GuideNotePanel>().noteText.text);
        // Closing the note also removes the dim overlay.
        GameHost.Click("prefabGuideNote(Clone)", "OnClose", null);
        Wait(0.3f);
        Assert.False(Find("Canvas/semiBlack").activeSelf);

        // The guide finger opens the mission popup in a locked form: no close button, a finger,
        // scrolling off and a separate dim overlay.
        GameHost.Click("prefabGuideMission1(Clone)", "OnFinger", null);
        Wait(0.1f);
        Assert.False(Find("Canvas/prefabMission(Clone)/popBox/close").activeSelf);
        Assert.True(Find("Canvas/prefabMission(Clone)/popBox/finger").activeSelf);
        Assert.False(Find("Canvas/prefabMission(Clone)/popBox/panel").GetComponent<ScrollRect>().enabled);
        Assert.NotNull(Find("Canvas/semiBlacks"));
        Assert.Equal("Click here. Consume energy stars to restore the lawn.", Find("Canvas/prefabGuideNote(Clone)").GetComponent<GuideNotePanel>().noteText.text);
        GameHost.Click("prefabGuideNote(Clone)", "OnClose", null);
        Wait(0.3f);
        Assert.Null(Find("Canvas/semiBlacks"));

        // With missions 1, 2 and 8 finished, reloading shows dialog 10, and tapping it through
        // opens mission 3.
        Prefs(("MissionFinish1", 1), ("MissionOpen2", 1), ("MissionFinish2", 1), ("MissionOpen8", 1), ("MissionFinish8", 1));
        Map();
        Wait(1f);
        Assert.Equal(new[] { 10 }, Story.dialogNOs);
        TapThrough();
        Assert.Equal(1, PlayerPrefs.GetInt("MissionOpen3"));
        NoErrors();
    }

    [Fact]
    public void ANewPlayerMeetsTheIntroThenTheMapAsksForTheTutorialThenForTheName()
    {
        NewPlayer();
        GameHost.Start();
        // A fresh player goes through the story scene first; OnDone leads to the map, which shows
        // dialog 1.
        GameHost.Click("Canvas", "OnSingle", null);
        Wait(1f);
        Assert.Equal(Global.sceneSingleStory, Application.loadedLevelName);
        Wait(3f);
        GameHost.Click("Canvas", "OnDone", null);
        Wait(1f);
        Assert.Equal(Global.sceneSingleLevel, Application.loadedLevelName);
        Assert.Equal(new[] { 1 }, Story.dialogNOs);

        // Each flag moves the map's first-time dialog along: Guided gives dialog 2, and Guided
        // plus EnterName gives none.
        PlayerPrefs.SetInt("Guided", 1);
        Map();
        Assert.Equal(new[] { 2 }, Story.dialogNOs);

        PlayerPrefs.SetInt("EnterName", 1);
        Map();
        Assert.Null(Story);
        NoErrors();
    }

    [Fact]
    public void AStoryDialogTypesCompletesAdvancesAndLeadsToTheNameAndTheLevelFinger()
    {
        Map();
        SaUIMgr.Current.ShowDialog(new[] { 1, 2 });
        Wait(0.2f);
        Assert.True(Global.isShowingDialog);
        Assert.Equal("Welcome, ", StoryText);
        // The first tap completes the typed line and the second advances to the next line.
        Story.OnClick();
        Assert.Equal("Welcome, traveler. The Dark Mother has drained the colour from our forest.", StoryText);
        Story.OnClick();
        Wait(0.1f);
        Assert.StartsWith("Before ", StoryText);
        TapThrough();
        Assert.False(Global.isShowingDialog);

        NamePanel name = Find("Canvas/prefabEnterName(Clone)").GetComponent<NamePanel>();
        // OK is pressed once with the field still empty before a name is typed and accepted.
        name.OnOK();
        Assert.NotNull(name);
        name.transform.Find("popBox/nameField").GetComponent<InputField>().text = "Ann";
        name.OnOK();
        Assert.Equal("Ann", PlayerPrefs.GetString("PlayerName"));
        Assert.Equal(1, PlayerPrefs.GetInt("EnterName"));
        Wait(0.1f);
        // The dialog that follows the name puts the saved name into its text.
        Story.OnClick();
        Assert.Equal("Ann, tap the first level on the map and collect the gems.", StoryText);
        TapThrough();

        // The level finger sets levelNO to 1 and removes itself.
        GameHost.Click("prefabGuideLevel(Clone)", "OnFinger", null);
        Wait(0.1f);
        Assert.Equal(1, Global.levelNO);
        Assert.Null(Find("Canvas/prefabGuideLevel(Clone)"));

        SaUIMgr.Current.ShowDialog(new[] { 1 });
        Wait(0.1f);
        TapThrough();
        // Confirming the common panel opens the tutorial scene with isGuide set.
        GameHost.Click("prefabCommonPanel(Clone)", "OnOK", null);
        Wait(1f);
        Assert.Equal(Global.sceneSingleGuide, Application.loadedLevelName);
        Assert.True(Global.isGuide);
        NoErrors();
    }

    [Fact]
    public void TheSpiritSpeaksOneBubbleAtATimeAndNotOverAStory()
    {
        Map();
        GameHost.Click("Canvas", "OnSpirit", null);
        // A second click while a bubble shows does not add another.
        GameHost.Click("Canvas", "OnSpirit", null);
        Wait(0.1f);
        Assert.Single(Find("Canvas").GetComponentsInChildren<BubbleDialog>());
        Assert.Contains(Find("bubbleDialog/popBox/content").GetComponent<Text>().text, new[] { "Dark mother, I am against you !", "Traveler. Please help me.", "Where are my partners?", "Would you like to see the whole picture of the fantasy forest?", "No one can defeat the elf ball." });
        // The bubble is removed after about 3.5s.
        Wait(3.5f);
        Assert.Null(Find("bubbleDialog"));

        SaUIMgr.Current.ShowDialog(new[] { 5 });
        // While a story dialog is showing, the spirit stays silent.
        GameHost.Click("Canvas", "OnSpirit", null);
        Assert.Null(Find("bubbleDialog"));
        NoErrors();
    }

    [Fact]
    public void TheSingleTutorialTeachesUpLeftAndRightThenMarksGuidedAndOpensTheMap()
    {
        NewPlayer();
        GameHost.Start();
        GameHost.Click("Canvas", "OnGuide", null);
        Wait(1f);
        Assert.Equal(Global.sceneSingleGuide, Application.loadedLevelName);
        // Touching the ball stays off until the first guide note is closed.
        Assert.False(Global.canTouchBall);
        Wait(2f);
        GameHost.Click("prefabGuideNote(Clone)", "OnClose", null);
        Wait(0.3f);
        Assert.True(Global.canTouchBall);
        Assert.True(Find("Canvas/finger").activeSelf);

        int[] dirs = { -1, 1 };
        // Each DoGuide step sets the jump direction the tutorial expects, left (-1) and then right
        // (1), and each step's note is closed before the next.
        foreach (int dir in dirs)
        {
            GameManager.Instance.DoGuide();
            Assert.Equal(dir, Global.guideJumpDir);
            Wait(2f);
            GameHost.Click("prefabGuideNote(Clone)", "OnClose", null);
            Wait(0.3f);
        }
        // The third step shows the finish button, and OnGuideFinished saves Guided and returns to
        // the map.
        GameManager.Instance.DoGuide();
        Assert.True(Find("Canvas/guideButton").activeSelf);
        GameHost.Click("GameManager", "OnGuideFinished", null);
        Wait(1f);
        Assert.Equal(1, PlayerPrefs.GetInt("Guided"));
        Assert.Equal(Global.sceneSingleLevel, Application.loadedLevelName);
        NoErrors();
    }
}
