// Stand-in for the game's score server (host "scores.example"): users, their keys, best scores and
// day scores per difficulty (diff0..diff5) kept in memory and ranked for real, speaking the game's
// protocol. /user/key takes the plain JSON {"_id": uid} xor'd with the default key and answers
// {"key": k} xor'd with the default key, giving the user a new key. Every other endpoint takes
// {"id": uid, "_cipher_": xor(plain JSON, key)} and answers the JSON xor'd with that key; a cipher
// that does not decode with the user's current key is refused with 403.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Servers
{
    public static class ScoreServer
    {
        public const string Host = "scores.example";
        public const string DefaultKey = "YOUR_DEFAULT_KEY";
        public const int DiffCount = 6;

        private const int listSize = 100;
        private const int stepRange = 5;
        private const string keyChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        private class User
        {
            public JsonNode uid;
            public JsonNode gid;
            public string name = string.Empty;
            public string key;
            public int day_time;
            public int[] score = new int[DiffCount];
            public int[] score_time = new int[DiffCount];
            public int[] day_score = new int[DiffCount];
            public int[] day_score_time = new int[DiffCount];
        }

        private struct Entry
        {
            public User user;
            public int score;
            public int time;
        }

        private static readonly Dictionary<string, User> users = new Dictionary<string, User>();
        private static readonly Random random = new Random();
        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>
        /// Starts answering, with no users.
        /// </summary>
        public static void Start()
        {
            users.Clear();
            WebServers.Register(Host, Handle);
        }

        /// <summary>
        /// Stops answering and forgets every user.
        /// </summary>
        public static void Stop()
        {
            users.Clear();
            WebServers.Unregister(Host);
        }

        /// <summary>
        /// The key the server holds for uid, or null before the user asked for one.
        /// </summary>
        public static string KeyOf(string uid)
        {
            User user;
            return users.TryGetValue(uid, out user) ? user.key : null;
        }

        /// <summary>
        /// Test hook: puts another player's scores for one difficulty on the server.
        /// </summary>
        public static void SetScore(string uid, string name, int diff, int score, int scoreTime, int dayScore, int dayScoreTime)
        {
            User user = GetOrAdd(JsonValue.Create(uid));
            user.name = name;
            user.score[diff] = score;
            user.score_time[diff] = scoreTime;
            user.day_score[diff] = dayScore;
            user.day_score_time[diff] = dayScoreTime;
        }

        /// <summary>
        /// result[i] = data[i] ^ key[i % key.Length], per character; applying it twice gives data.
        /// </summary>
        public static string Xor(string data, string key)
        {
            char[] result = new char[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                result[i] = (char)(data[i] ^ key[i % key.Length]);
            }
            return new string(result);
        }

        private static string IdOf(JsonNode uid)
        {
            return uid == null ? null : uid.ToString();
        }

        private static User GetOrAdd(JsonNode uid)
        {
            string id = IdOf(uid);
            User user;
            if (!users.TryGetValue(id, out user))
            {
                user = new User();
                user.uid = uid.DeepClone();
                users[id] = user;
            }
            return user;
        }

        private static JsonObject ParseObject(string json)
        {
            try
            {
                return JsonNode.Parse(json) as JsonObject;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static (int status, string text) Handle(string method, string path, byte[] body)
        {
            if (method != "POST")
            {
                return (404, "Not Found");
            }
            string bodyText = Encoding.UTF8.GetString(body);
            if (path == "/user/key")
            {
                JsonObject request = ParseObject(Xor(bodyText, DefaultKey));
                if (request == null || IdOf(request["_id"]) == null)
                {
                    return (400, "Bad Request");
                }
                User user = GetOrAdd(request["_id"]);
                user.key = NewKey();
                JsonObject answer = new JsonObject();
                answer["key"] = user.key;
                return (200, Xor(answer.ToJsonString(jsonOptions), DefaultKey));
            }
            if (path != "/user/gdata" && path != "/user/save_gdata" && path != "/user/leaderboard"
                && path != "/user/leaderboard_step" && path != "/user/score_info")
            {
                return (404, "Not Found");
            }

            JsonObject post = ParseObject(bodyText);
            string id = post == null ? null : IdOf(post["id"]);
            JsonValue cipherValue = post == null ? null : post["_cipher_"] as JsonValue;
            string cipher;
            User sender;
            if (id == null || cipherValue == null || !cipherValue.TryGetValue(out cipher))
            {
                return (400, "Bad Request");
            }
            if (!users.TryGetValue(id, out sender) || sender.key == null)
            {
                return (403, "Forbidden");
            }
            JsonObject plain = ParseObject(Xor(cipher, sender.key));
            if (plain == null)
            {
                return (403, "Forbidden");
            }

            JsonNode result;
            if (path == "/user/gdata")
            {
                result = GetGameData(sender, plain);
            }
            else if (path == "/user/save_gdata")
            {
                result = SaveGameData(sender, plain);
            }
            else if (path == "/user/score_info")
            {
                result = ScoreInfo(sender);
            }
            else
            {
                int diff;
                string mode = plain["mode"] == null ? null : plain["mode"].ToString();
                if (!int.TryParse(mode, out diff) || diff < 0 || diff >= DiffCount)
                {
                    return (400, "Bad Request");
                }
                string type = plain["type"] == null ? string.Empty : plain["type"].ToString();
                bool today = type == "1" || string.Equals(type, "Today", StringComparison.OrdinalIgnoreCase);
                UpdateName(sender, plain);
                result = path == "/user/leaderboard"
                    ? Leaderboard(sender, type, mode, diff, today)
                    : LeaderboardStep(sender, type, mode, diff, today);
            }
            return (200, Xor(result.ToJsonString(jsonOptions), sender.key));
        }

        private static string NewKey()
        {
            char[] key = new char[16];
            for (int i = 0; i < key.Length; i++)
            {
                key[i] = keyChars[random.Next(keyChars.Length)];
            }
            return new string(key);
        }

        private static int Now()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        private static int Day(int time)
        {
            return time / 86400;
        }

        private static void UpdateName(User user, JsonObject plain)
        {
            if (plain["gid"] != null)
            {
                user.gid = plain["gid"].DeepClone();
            }
            if (plain["name"] != null)
            {
                user.name = plain["name"].ToString();
            }
        }

        /// <summary>
        /// The user's record, in the shape of the game's GameData.
        /// </summary>
        private static JsonObject GameDataOf(User user)
        {
            JsonObject data = new JsonObject();
            data["gid"] = user.gid == null ? null : user.gid.DeepClone();
            data["uid"] = user.uid.DeepClone();
            data["name"] = user.name;
            data["day_time"] = user.day_time;
            JsonObject scoreData = new JsonObject();
            for (int i = 0; i < DiffCount; i++)
            {
                JsonObject diff = new JsonObject();
                diff["score"] = user.score[i];
                diff["score_time"] = user.score_time[i];
                diff["day_score"] = user.day_score[i];
                diff["day_score_time"] = user.day_score_time[i];
                scoreData["diff" + i] = diff;
            }
            data["score_data"] = scoreData;
            return data;
        }

        private static JsonNode GetGameData(User user, JsonObject plain)
        {
            UpdateName(user, plain);
            return GameDataOf(user);
        }

        /// <summary>
        /// Keeps the best score of each difficulty, and the best day score of the latest day.
        /// </summary>
        private static JsonNode SaveGameData(User user, JsonObject plain)
        {
            UpdateName(user, plain);
            if (plain["day_time"] != null)
            {
                user.day_time = plain["day_time"].GetValue<int>();
            }
            JsonObject scoreData = plain["score_data"] as JsonObject;
            for (int i = 0; scoreData != null && i < DiffCount; i++)
            {
                JsonObject diff = scoreData["diff" + i] as JsonObject;
                if (diff == null)
                {
                    continue;
                }
                int score = diff["score"].GetValue<int>();
                if (score > user.score[i])
                {
                    user.score[i] = score;
                    user.score_time[i] = diff["score_time"].GetValue<int>();
                }
                int dayScore = diff["day_score"].GetValue<int>();
                int dayScoreTime = diff["day_score_time"].GetValue<int>();
                if (Day(dayScoreTime) > Day(user.day_score_time[i])
                    || (Day(dayScoreTime) == Day(user.day_score_time[i]) && dayScore > user.day_score[i]))
                {
                    user.day_score[i] = dayScore;
                    user.day_score_time[i] = dayScoreTime;
                }
            }
            return GameDataOf(user);
        }

        /// <summary>
        /// Players with a score above zero for the difficulty (for today: a day score made today),
        /// best first; an equal score made earlier ranks higher.
        /// </summary>
        private static List<Entry> Ranking(int diff, bool today)
        {
            int day = Day(Now());
            List<Entry> entries = new List<Entry>();
            foreach (User user in users.Values)
            {
                Entry entry = new Entry();
                entry.user = user;
                if (today)
                {
                    if (Day(user.day_score_time[diff]) != day)
                    {
                        continue;
                    }
                    entry.score = user.day_score[diff];
                    entry.time = user.day_score_time[diff];
                }
                else
                {
                    entry.score = user.score[diff];
                    entry.time = user.score_time[diff];
                }
                if (entry.score > 0)
                {
                    entries.Add(entry);
                }
            }
            return entries.OrderByDescending(e => e.score)
                .ThenBy(e => e.time)
                .ThenBy(e => IdOf(e.user.uid), StringComparer.Ordinal)
                .ToList();
        }

        private static JsonObject EntryOf(Entry entry, int rank)
        {
            JsonObject item = new JsonObject();
            item["rank"] = rank;
            item["uid"] = entry.user.uid.DeepClone();
            item["name"] = entry.user.name;
            item["score"] = entry.score;
            return item;
        }

        /// <summary>
        /// {"type", "mode", "rank": the user's rank (0 when not ranked), "score": the user's score,
        /// "list": [{"rank", "uid", "name", "score"}, ...] from the first place down}.
        /// </summary>
        private static JsonObject RankAnswer(User user, string type, string mode, List<Entry> ranking, int first, int count)
        {
            int index = ranking.FindIndex(e => e.user == user);
            JsonObject answer = new JsonObject();
            answer["type"] = type;
            answer["mode"] = mode;
            answer["rank"] = index + 1;
            answer["score"] = index < 0 ? 0 : ranking[index].score;
            JsonArray list = new JsonArray();
            for (int i = Math.Max(first, 0); i < ranking.Count && i < first + count; i++)
            {
                list.Add(EntryOf(ranking[i], i + 1));
            }
            answer["list"] = list;
            return answer;
        }

        private static JsonNode Leaderboard(User user, string type, string mode, int diff, bool today)
        {
            return RankAnswer(user, type, mode, Ranking(diff, today), 0, listSize);
        }

        /// <summary>
        /// The ranking around the user: up to five places above and five below. A user not ranked
        /// gets the last places, the next ones to beat.
        /// </summary>
        private static JsonNode LeaderboardStep(User user, string type, string mode, int diff, bool today)
        {
            List<Entry> ranking = Ranking(diff, today);
            int index = ranking.FindIndex(e => e.user == user);
            if (index < 0)
            {
                return RankAnswer(user, type, mode, ranking, ranking.Count - stepRange, stepRange);
            }
            return RankAnswer(user, type, mode, ranking, index - stepRange, stepRange * 2 + 1);
        }

        /// <summary>
        /// For each difficulty: the user's best score and rank, today's score and rank (0 when not
        /// ranked), and how many players each ranking holds.
        /// </summary>
        private static JsonNode ScoreInfo(User user)
        {
            JsonObject info = new JsonObject();
            info["uid"] = user.uid.DeepClone();
            for (int i = 0; i < DiffCount; i++)
            {
                List<Entry> all = Ranking(i, false);
                List<Entry> today = Ranking(i, true);
                int rank = all.FindIndex(e => e.user == user) + 1;
                int dayRank = today.FindIndex(e => e.user == user) + 1;
                JsonObject diff = new JsonObject();
                diff["score"] = user.score[i];
                diff["rank"] = rank;
                diff["players"] = all.Count;
                diff["day_score"] = dayRank == 0 ? 0 : today[dayRank - 1].score;
                diff["day_rank"] = dayRank;
                diff["day_players"] = today.Count;
                info["diff" + i] = diff;
            }
            return info;
        }
    }
}
