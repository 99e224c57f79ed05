// Stand-in for the platform SDK's remote settings SaAppConfig: the game-function settings and the
// ad switches are read from a JSON object file whose path the environment setting
// SA_APPCONFIG_PATH gives. A missing setting, file or key gives the caller's default (the switches
// default to off and the rate to 0). The file is read again when the path or the file changes.
using System;
using System.IO;
using System.Text.Json;

public static class SaAppConfig
{
    public const string PathVariable = "SA_APPCONFIG_PATH";

    private static string loadedPath;
    private static DateTime loadedWriteTime;
    private static long loadedLength;
    private static JsonElement settings;
    private static bool hasSettings;

    /// <summary>
    /// Forgets what was read, so the next call reads the file again.
    /// </summary>
    public static void Reload()
    {
        loadedPath = null;
        hasSettings = false;
    }

    private static bool TryGet(string key, out JsonElement value)
    {
        Load();
        value = default(JsonElement);
        return hasSettings && settings.TryGetProperty(key, out value);
    }

    private static void Load()
    {
        string path = Environment.GetEnvironmentVariable(PathVariable);
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            loadedPath = null;
            hasSettings = false;
            return;
        }
        FileInfo info = new FileInfo(path);
        if (path == loadedPath && info.LastWriteTimeUtc == loadedWriteTime && info.Length == loadedLength)
        {
            return;
        }
        loadedPath = path;
        loadedWriteTime = info.LastWriteTimeUtc;
        loadedLength = info.Length;
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
        {
            settings = doc.RootElement.Clone();
        }
        hasSettings = settings.ValueKind == JsonValueKind.Object;
    }

    public static float GetGameFunctionSettingFloat(string key, float defaultValue)
    {
        JsonElement value;
        if (TryGet(key, out value) && value.ValueKind == JsonValueKind.Number)
        {
            return value.GetSingle();
        }
        return defaultValue;
    }

    public static bool GetGameFunctionSettingBool(string key, bool defaultValue)
    {
        JsonElement value;
        if (TryGet(key, out value) && (value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.False))
        {
            return value.GetBoolean();
        }
        return defaultValue;
    }

    public static string GetGameFunctionSettingString(string key, string defaultValue)
    {
        JsonElement value;
        if (TryGet(key, out value) && value.ValueKind == JsonValueKind.String)
        {
            return value.GetString();
        }
        return defaultValue;
    }

    public static bool GetIsStartInterstitial()
    {
        return GetGameFunctionSettingBool("isStartInterstitial", false);
    }

    public static bool GetIsMoreGame()
    {
        return GetGameFunctionSettingBool("isMoreGame", false);
    }

    public static bool GetIsStickee()
    {
        return GetGameFunctionSettingBool("isStickee", false);
    }

    public static bool GetIsChargingBoost()
    {
        return GetGameFunctionSettingBool("isChargingBoost", false);
    }

    public static float GetCBInterstitialRate()
    {
        return GetGameFunctionSettingFloat("cbInterstitialRate", 0f);
    }
}
