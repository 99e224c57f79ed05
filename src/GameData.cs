using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The player's online score record, sent to and read from the score server as JSON. score_data
/// holds "diff0" to "diff5", one per difficulty, each with the best "score", the best of the day
/// "day_score" and the times they were made. day_time is the Unix time at which the current day
/// ends.
/// </summary>
public class GameData
{
    public string gid;
    public string uid;
    public string name;
    public int day_time;
    public Dictionary<string, Dictionary<string, int>> score_data;
}

/// <summary>
/// Holds the one GameData. On first read it is the record saved under PlayerPrefs "GameData", or a
/// new player's record: a new uid, the player's name, empty scores and a day ending at the next
/// midnight.
/// </summary>
public class GameDataSingleton
{
    private static GameData data;

    public static GameData Data
    {
        get
        {
            if (data == null)
            {
                string gameDataStr = PlayerPrefs.GetString("GameData");
                if (gameDataStr != string.Empty)
                {
                    data = JsonMapper.ToObject<GameData>(gameDataStr);
                }
                else
                {
                    data = new GameData();
                    data.gid = SaConst.appId;
                    data.uid = Guid.NewGuid().ToString("N");
                    data.name = PlayerPrefs.GetString("PlayerName", "player");
                    data.day_time = (int)Utils.ConvertToUnixTimestamp(DateTime.Today.AddDays(1));
                    data.score_data = new Dictionary<string, Dictionary<string, int>>();
                    for (int i = 0; i < 6; i++)
                    {
                        Dictionary<string, int> diff = new Dictionary<string, int>();
                        diff["score"] = 0;
                        diff["score_time"] = 0;
                        diff["day_score"] = 0;
                        diff["day_score_time"] = 0;
                        data.score_data["diff" + i] = diff;
                    }
                }
            }
            return data;
        }
        set
        {
            data = value;
        }
    }
}
