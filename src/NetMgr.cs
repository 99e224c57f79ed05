/*
 * Exchanges score data with a server. Each request is a JSON body built from
 * GameDataSingleton.Data, XOR'd through Utils.xor and POSTed with WWW inside a coroutine; each
 * reply is XOR'd back with the same key before parsing. GetKey uses the fixed default key to fetch
 * a per-user key into the static key field, which GetPostData and every other request then use, so
 * GetKey must finish before the others can decode. After a network error, SendGameData, GetRank,
 * GetRankStep and GetScoreInfo call GetKey again. Results are merged into the game data or stored
 * in PlayerPrefs or Global.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Text;

public class NetMgr : MonoBehaviour
{
    /// <summary>
    /// Static, so every NetMgr shares it. It is overwritten by the server's value in _GetKey.
    /// </summary>
    public static string key = "YOUR_DEFAULT_KEY";
    private const string defaultKey = "YOUR_DEFAULT_KEY";

    /// <summary>
    /// Searches the scene by name on every access. If nothing is found, it instantiates the netMgr
    /// prefab from Resources and renames it so later lookups find it.
    /// </summary>
    public static NetMgr Instance
    {
        get
        {
            GameObject o = GameObject.Find("netMgr");
            if (o == null)
            {
                o = Instantiate(Resources.Load("netMgr")) as GameObject;
                o.name = "netMgr";
            }
            return o.GetComponent<NetMgr>();
        }
    }

    public delegate void GetDataCallback(string result);

    public void GetKey(GameObject go, GetDataCallback callback)
    {
        StartCoroutine(_GetKey(go, callback));
    }

    private IEnumerator _GetKey(GameObject go, GetDataCallback callback)
    {
        GameData data = GameDataSingleton.Data;
        JsonData plainJsonData = new JsonData();
        plainJsonData["_id"] = data.uid;
        string plainData = plainJsonData.ToJson();
        // The key request carries only the uid and is XOR'd with defaultKey, not key, so it works
        // before a per-user key exists.
        string postData = Utils.xor(plainData, defaultKey);

        Utils.Log("GetKey post: " + plainData);

        WWW www = new WWW("https://scores.example/user/key", Encoding.UTF8.GetBytes(postData));
        yield return www;

        if (www.error != null)
        {
            Utils.Log("GetKey error: " + www.error);
        }
        else if (www.isDone)
        {
            string recvData = Utils.xor(www.text, defaultKey);
            Utils.Log("GetKey ok");

            // A parse failure here throws inside the coroutine, leaving key unchanged and skipping
            // the callback.
            JsonData recvJsonData = JsonMapper.ToObject(recvData);
            key = recvJsonData["key"].ToString();
            // go only gates the call and is not passed to the callback.
            if (go != null && callback != null)
            {
                callback(recvData);
            }
        }
    }

    /// <summary>
    /// The payload is XOR'd with the current key and wrapped beside the plain uid in an outer JSON
    /// object.
    /// </summary>
    public string GetPostData(string plainData)
    {
        GameData data = GameDataSingleton.Data;
        JsonData postJsonData = new JsonData();
        postJsonData["id"] = data.uid;
        postJsonData["_cipher_"] = Utils.xor(plainData, key);
        return postJsonData.ToJson();
    }

    public void GetGameData()
    {
        // Loads the local copy saved by _SendGameData first, so the merge below compares against
        // it; with nothing saved, the existing Data is kept.
        string gameDataStr = PlayerPrefs.GetString("GameData");
        if (gameDataStr != string.Empty)
        {
            GameDataSingleton.Data = JsonMapper.ToObject<GameData>(gameDataStr);
        }
        StartCoroutine(_GetGameData());
    }

    private IEnumerator _GetGameData()
    {
        GameData gameData = GameDataSingleton.Data;
        JsonData plainJsonData = new JsonData();
        plainJsonData["gid"] = gameData.gid;
        plainJsonData["uid"] = gameData.uid;
        plainJsonData["name"] = gameData.name;
        string plainData = plainJsonData.ToJson();
        string postData = GetPostData(plainData);

        Utils.Log("GetGameData post: " + postData);

        WWW www = new WWW("https://scores.example/user/gdata", Encoding.UTF8.GetBytes(postData));
        yield return www;

        if (www.error != null)
        {
            Utils.Log("GetGameData error: " + www.error);
        }
        else if (www.isDone)
        {
            string recvData = Utils.xor(www.text, key);

            Utils.Log("GetGameData ok: " + recvData);

            GameData recvGameData = JsonMapper.ToObject<GameData>(recvData);

            int i;
            // Merges six slots, diff0 to diff5. For each, the higher of the local and server score
            // and day_score is kept, along with the matching time, so a server value never lowers
            // a local one. Example: local diff2 score 30 and server 45 give 45 with the server's
            // score_time.
            for (i = 0; i < 6; i++)
            {
                if (recvGameData.score_data["diff" + i]["score"] > GameDataSingleton.Data.score_data["diff" + i]["score"])
                {
                    GameDataSingleton.Data.score_data["diff" + i]["score"] = recvGameData.score_data["diff" + i]["score"];
                    GameDataSingleton.Data.score_data["diff" + i]["score_time"] = recvGameData.score_data["diff" + i]["score_time"];
                }
                if (recvGameData.score_data["diff" + i]["day_score"] > GameDataSingleton.Data.score_data["diff" + i]["day_score"])
                {
                    GameDataSingleton.Data.score_data["diff" + i]["day_score"] = recvGameData.score_data["diff" + i]["day_score"];
                    GameDataSingleton.Data.score_data["diff" + i]["day_score_time"] = recvGameData.score_data["diff" + i]["day_score_time"];
                }
            }
        }
    }

    public void SendGameData()
    {
        StartCoroutine(_SendGameData());
    }

    private IEnumerator _SendGameData()
    {
        GameData gameData = GameDataSingleton.Data;
        gameData.name = PlayerPrefs.GetString("PlayerName", "player");

        // Global.diffNO chooses which difficulty slot receives this result.
        var diffDict = gameData.score_data["diff" + Global.diffNO];
        int nowTime = (int)Utils.ConvertToUnixTimestamp(System.DateTime.Now);

        // 创建scoretable方式
        if (Global.playerHighestLife > diffDict["score"])
        {
            // The best-ever score only rises.
            diffDict["score"] = Global.playerHighestLife;
            diffDict["score_time"] = nowTime;
        }

        // 每天scoretable方式
        if (gameData.day_time == 0 ||
            (nowTime < gameData.day_time && nowTime > gameData.day_time - 86400)) // 上次的分数还在一天内
        {
            // In this branch day_time is not changed, so a day_time of 0 stays 0 here.
            if (Global.playerHighestLife > diffDict["day_score"])
            {
                diffDict["day_score"] = Global.playerHighestLife;
                diffDict["day_score_time"] = nowTime;
            }
        }
        else if (nowTime >= gameData.day_time)
        {
            // day_time marks the end of the current daily window. A time at or past it replaces
            // day_score and moves day_time forward by whole days past now. Example: day_time 1000
            // and now 91000 give 90000 / 86400 + 1 = 2 days, so day_time becomes 173800. A now at
            // or below day_time - 86400 matches neither branch, so day_score is left as it was.
            diffDict["day_score"] = Global.playerHighestLife;
            diffDict["day_score_time"] = nowTime;
            gameData.day_time += ((nowTime - gameData.day_time) / 86400 + 1) * 86400;
        }

        // Saved locally before the upload, so the result survives a failed request.
        string gameDataStr = JsonMapper.ToJson(gameData);
        PlayerPrefs.SetString("GameData", gameDataStr);

        string postData = GetPostData(gameDataStr);

        Utils.Log("SendGameData post: " + gameDataStr);

        WWW www = new WWW("https://scores.example/user/save_gdata", Encoding.UTF8.GetBytes(postData));
        yield return www;

        if (www.error != null)
        {
            Utils.Log("SendGameData error: " + www.error);

            // 重新获取key
            GetKey(null, null);
        }
        else if (www.isDone)
        {
            string recvData = Utils.xor(www.text, key);
            Utils.Log("SendGameData ok: " + recvData);
        }
    }

    public void GetRank(string type, string mode, GameObject go, GetDataCallback callback)
    {
        StartCoroutine(_GetRank(type, mode, go, callback));
    }

    private IEnumerator _GetRank(string type, string mode, GameObject go, GetDataCallback callback)
    {
        GameData gameData = GameDataSingleton.Data;
        JsonData plainJsonData = new JsonData();
        plainJsonData["gid"] = gameData.gid;
        plainJsonData["uid"] = gameData.uid;
        plainJsonData["name"] = gameData.name;
        plainJsonData["type"] = type;
        plainJsonData["mode"] = mode;
        string plainData = plainJsonData.ToJson();
        string postData = GetPostData(plainData);

        Utils.Log("GetRank post: " + postData);

        WWW www = new WWW("https://scores.example/user/leaderboard", Encoding.UTF8.GetBytes(postData));
        yield return www;

        if (www.error != null)
        {
            Utils.Log("GetRank error: " + www.error);

            // 重新获取key
            GetKey(null, null);
        }
        else if (www.isDone)
        {
            string recvData = Utils.xor(www.text, key);
            // type and mode are part of the PlayerPrefs key, so each combination keeps its own
            // last result.
            PlayerPrefs.SetString("RankResult" + type + mode, recvData);
            if (go != null && callback != null)
            {
                callback(recvData);
            }
        }
    }

    public void GetRankStep(string type, string mode, GameObject go, GetDataCallback callback)
    {
        StartCoroutine(_GetRankStep(type, mode, go, callback));
    }

    private IEnumerator _GetRankStep(string type, string mode, GameObject go, GetDataCallback callback)
    {
        GameData gameData = GameDataSingleton.Data;
        JsonData plainJsonData = new JsonData();
        plainJsonData["gid"] = gameData.gid;
        plainJsonData["uid"] = gameData.uid;
        plainJsonData["name"] = gameData.name;
        plainJsonData["type"] = type;
        plainJsonData["mode"] = mode;
        string plainData = plainJsonData.ToJson();
        string postData = GetPostData(plainData);

        Utils.Log("GetRankStep post: " + postData);

        WWW www = new WWW("https://scores.example/user/leaderboard_step", Encoding.UTF8.GetBytes(postData));
        yield return www;

        if (www.error != null)
        {
            Utils.Log("GetRankStep error: " + www.error);

            // 重新获取key
            GetKey(null, null);
        }
        else if (www.isDone)
        {
            string recvData = Utils.xor(www.text, key);
            // Cached under the StepResult prefix, separate from GetRank's RankResult entries.
            PlayerPrefs.SetString("StepResult" + type + mode, recvData);
            if (go != null && callback != null)
            {
                callback(recvData);
            }
        }
    }

    /// <summary>
    /// Both parameters are optional, so it can run without a callback; the reply is still stored in
    /// Global.scoreInfoStr.
    /// </summary>
    public void GetScoreInfo(GameObject go = null, GetDataCallback callback = null)
    {
        StartCoroutine(_GetScoreInfo(go, callback));
    }

    private IEnumerator _GetScoreInfo(GameObject go, GetDataCallback callback)
    {
        GameData gameData = GameDataSingleton.Data;
        JsonData plainJsonData = new JsonData();
        plainJsonData["gid"] = gameData.gid;
        plainJsonData["uid"] = gameData.uid;
        string plainData = plainJsonData.ToJson();
        string postData = GetPostData(plainData);

        Utils.Log("GetScoreInfo post: " + postData);

        WWW www = new WWW("https://scores.example/user/score_info", Encoding.UTF8.GetBytes(postData));
        yield return www;

        if (www.error != null)
        {
            Utils.Log("GetScoreInfo error: " + www.error);

            // 重新获取key
            GetKey(null, null);
        }
        else if (www.isDone)
        {
            string recvData = Utils.xor(www.text, key);
            Global.scoreInfoStr = recvData;

            Utils.Log("GetScoreInfo ok: " + recvData);

            if (go != null && callback != null)
            {
                callback(recvData);
            }
        }
    }
}
