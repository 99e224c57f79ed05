/*
 * Checks that a scene load asked of SceneMgr happens only once its delay has passed in scaled
 * time, and never while the time scale is zero.
 */
using UnityEngine;
using Xunit;

public class EngineTests : GameTest
{
    [Fact]
    public void SceneMgrLoadsAfterItsDelayInScaledTime()
    {
        Load("singleMain");

        SceneMgr.Instance.LoadScene("end", 0.5f);
        // At 0.3 s the 0.5 s delay has not run out, so the old scene stays; at 0.6 s it has.
        Wait(0.3f);
        Assert.Equal("singleMain", Application.loadedLevelName);
        Wait(0.3f);
        Assert.Equal("end", Application.loadedLevelName);

        // Global is kept across the load; the menu's Canvas is not.
        Assert.NotNull(GameObject.Find("Global"));
        Assert.Empty(GameObject.Find("Canvas").GetComponents<SingleMain>());
    }

    [Fact]
    public void SceneMgrNeverLoadsWhileTheGameIsPaused()
    {
        Load("singleMain");

        Time.timeScale = 0f;
        SceneMgr.Instance.LoadScene("end", 0.2f);
        Wait(2f);

        Assert.Equal("singleMain", Application.loadedLevelName);
    }
}
