/*
 * Drives the game through GameHost's typed commands: Run passes one line to GameHost.Execute and
 * joins what it printed with newlines. The tests replay the README's command block, read the map's
 * counters from the printed tree and see a cooling-down chest refuse a click, and check that key W
 * makes the tutorial ball fly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ExampleTests : GameTest
{
    /// <summary>Runs a typed line as the example does; returns what it printed.</summary>
    static string Run(string line)
    {
        List<string> printed = new List<string>();
        GameHost.Execute(line, printed.Add);
        return string.Join("\n", printed);
    }

    [Fact]
    public void TheReadmesExampleRunsAsWrittenToAPausedLevel()
    {
        NewPlayer();
        string dir = AppContext.BaseDirectory;
        // Climbs parent directories from the test binary's folder until one holds README.md.
        while (!File.Exists(Path.Combine(dir, "README.md")))
        {
            dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
        }
        string readme = File.ReadAllText(Path.Combine(dir, "README.md"));
        // Keeps the run of four-space-indented lines that starts at the first "click Canvas
        // OnSingle" and stops at the first line without that indent.
        string[] lines = readme.Substring(readme.IndexOf("    click Canvas OnSingle")).Split('\n').TakeWhile(l => l.StartsWith("    ")).ToArray();
        Assert.Equal("    quit", lines.Last());

        GameHost.Start();
        // The last two lines, the final one being quit, are left out so the level is still loaded
        // for the checks; every other line must print nothing or begin with clicked or typed.
        foreach (string line in lines.Take(lines.Length - 2))
        {
            Assert.Matches("^(clicked|typed|$)", Run(line));
        }
        Assert.Equal("singleGame", Application.loadedLevelName);
        string tree = Run("show");
        Assert.Contains("prefabPauseL(Clone)", tree);
        Assert.Matches("percentNum \"-?[0-9]+%\"", tree);
        Assert.Equal("Ann", PlayerPrefs.GetString("PlayerName"));
        NoErrors();
    }

    [Fact]
    public void TheMapPrintsItsCountersAndAButtonOnItsCooldownRefusesTheClick()
    {
        GameHost.Start();
        Run("click Canvas OnSingle");
        Assert.Contains("  heartButton <Heart>\n    numText \"10\"\n    timeText \"\"\n  coinButton <SingleCoin>\n    numText \"0\"\n  starButton <Star> <ScaleAction>\n    numText \"0\"\n", GameHost.Tree());

        PlayerPrefs.SetString("FreeCoinChestTime", DateTime.Now.ToString());
        Run("click Canvas OnAddCoin");
        Run("click prefabGetCoin(Clone) OnFreeCoin");
        Assert.StartsWith("refused prefabFreeCoinL(Clone).OnGetChest", Run("click prefabFreeCoinL(Clone) OnGetChest"));
        Assert.Null(GameObject.Find("FlopPanel(Clone)"));
        NoErrors();
    }

    [Fact]
    public void TheKeyWJumpsTheBallInTheTutorial()
    {
        NewPlayer();
        GameHost.Start();
        Run("click Canvas OnGuide");
        Run("wait 2");
        Run("click prefabGuideNote(Clone) OnClose");
        Ball ball = GameObject.Find("player").GetComponent<Ball>();
        Assert.Equal(Ball.BallState.None, ball.state);

        Run("key W");
        Assert.Equal(Ball.BallState.Fly, ball.state);
        NoErrors();
    }
}
