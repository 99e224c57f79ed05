/*
 * Startup tests: GameHost.Start must create the Global object with its manager components,
 * initialize the platform, record the first run with 10 hearts and land on the main menu. Typed
 * command lines drive the same clicks and waits as the API calls.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheStartBuildsGlobalAndOpensTheMainMenuWithTheStartingHearts()
    {
        GameHost.Start();

        GameObject global = GameObject.Find("Global");
        Assert.NotNull(global.GetComponent<SaRecovery>());
        Assert.NotNull(global.GetComponent<SaGameConfig>());
        Assert.NotNull(global.GetComponent<SaTimerMgr>());
        Assert.NotNull(global.GetComponent<Network>());
        Assert.True(Platform.isInited);
        Assert.Equal("singleMain", Application.loadedLevelName);
        Assert.Equal(1, PlayerPrefs.GetInt("InitedGame"));
        Assert.Equal(10, PlayerPrefs.GetInt("Hearts"));
        NoErrors();
    }

    [Fact]
    public void TypedLinesClickAButtonAndLoadTheMap()
    {
        GameHost.Start();

        // Execute takes the commands as text; the output callback is ignored here.
        GameHost.Execute("click Canvas OnSingle", s => { });
        GameHost.Execute("wait 1", s => { });

        Assert.Equal(Global.sceneSingleLevel, Application.loadedLevelName);
        Assert.Contains("mapPanel <LevelPanel>", GameHost.Tree());
        NoErrors();
    }
}
