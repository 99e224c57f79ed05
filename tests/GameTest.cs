using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh engine, fresh PlayerPrefs file, fresh SDK stand-in and fresh game
/// statics, as a new install would.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsPath);
        Environment.SetEnvironmentVariable("SA_APPCONFIG_PATH", null);
        EngineHost.Reset();
        EngineHost.ReloadPlayerPrefs();
        SaAppConfig.Reload();
        Platform.TestReset();
        Servers.WebServers.Clear();
        Servers.ScoreServer.Stop();
        Servers.ConfigServer.Stop();
        typeof(Global).TypeInitializer.Invoke(null, null);
        GameDataSingleton.Data = null;
        SceneTable.Install();
    }

    /// <summary>Runs the game for that many seconds of frames.</summary>
    protected static void Wait(float seconds)
    {
        EngineHost.Run(seconds, GameHost.FrameTime);
    }

    /// <summary>Opens a scene as the editor does, and runs its first frames.</summary>
    protected static void Load(string scene)
    {
        Application.LoadLevel(scene);
        EngineHost.Frame(0f);
        Wait(0.5f);
    }

    protected static void NoErrors()
    {
        Assert.Empty(EngineHost.Errors);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        File.Delete(prefsPath);
    }
}
