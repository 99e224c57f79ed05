using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh engine, fresh PlayerPrefs file, fresh SDK stand-in and fresh game
/// statics, as a new install would, but for a player who has met the intro, the tutorial and the
/// name (NewPlayer clears that).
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
        PlayerPrefs.SetInt("Guided", 1);
        PlayerPrefs.SetInt("EnterName", 1);
        SaAppConfig.Reload();
        Platform.TestReset();
        Servers.WebServers.Clear();
        Servers.ScoreServer.Stop();
        Servers.ConfigServer.Stop();
        RestoreStatics();
        GameDataSingleton.Data = null;
        SceneTable.Install();
    }

    static Dictionary<FieldInfo, object> statics;

    /// <summary>Puts the game's shared statics back to what they held before the first test.</summary>
    static void RestoreStatics()
    {
        if (statics == null)
        {
            statics = new Dictionary<FieldInfo, object>();
            foreach (Type type in new[] { typeof(Global), typeof(Ball), typeof(NetMgr), typeof(UIMgr), typeof(SaGameData), typeof(SaNativeDlg), typeof(SaDialog) })
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!field.IsLiteral)
                    {
                        object value = field.GetValue(null);
                        statics[field] = value is Array array ? array.Clone() : value;
                    }
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> pair in statics)
        {
            if (pair.Key.IsInitOnly)
            {
                Array.Copy((Array)pair.Value, (Array)pair.Key.GetValue(null), ((Array)pair.Value).Length);
            }
            else
            {
                pair.Key.SetValue(null, pair.Value is Array array ? array.Clone() : pair.Value);
            }
        }
    }

    /// <summary>A player who has not finished the tutorial nor given a name.</summary>
    protected static void NewPlayer()
    {
        PlayerPrefs.SetInt("Guided", 0);
        PlayerPrefs.SetInt("EnterName", 0);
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
