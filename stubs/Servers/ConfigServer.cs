// Stand-in for the game's config server (host "config.example"): for each app version it holds,
// it serves {base}/android/{appVersion}.ver.json, the version of the config ({"ver": "N"}), and
// {base}/android/{appVersion}.json, the config itself, from a text or a file it is given.
// Anything else is 404.
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace Servers
{
    public static class ConfigServer
    {
        public const string Host = "config.example";

        /// <summary>
        /// The path of the android config folder under the game's config base URL.
        /// </summary>
        public const string AndroidPath = "/u2d/projconfig/colorio/android/";

        private class Published
        {
            public string ver;
            public string text;
            public string path;
        }

        private static readonly Dictionary<string, Published> published = new Dictionary<string, Published>();

        /// <summary>
        /// Serves configJson as version ver of the config for appVersion, and starts answering.
        /// </summary>
        public static void Publish(string appVersion, string ver, string configJson)
        {
            published[appVersion] = new Published { ver = ver, text = configJson };
            WebServers.Register(Host, Handle);
        }

        /// <summary>
        /// Serves the file at path (read at each request) as version ver of the config for
        /// appVersion, and starts answering.
        /// </summary>
        public static void PublishFile(string appVersion, string ver, string path)
        {
            published[appVersion] = new Published { ver = ver, path = path };
            WebServers.Register(Host, Handle);
        }

        /// <summary>
        /// Forgets every config and stops answering.
        /// </summary>
        public static void Stop()
        {
            published.Clear();
            WebServers.Unregister(Host);
        }

        private static (int status, string text) Handle(string method, string path, byte[] body)
        {
            if (method != "GET" || !path.StartsWith(AndroidPath))
            {
                return (404, "Not Found");
            }
            string name = path.Substring(AndroidPath.Length);
            Published config;
            if (name.EndsWith(".ver.json"))
            {
                if (published.TryGetValue(name.Substring(0, name.Length - ".ver.json".Length), out config))
                {
                    JsonObject ver = new JsonObject();
                    ver["ver"] = config.ver;
                    return (200, ver.ToJsonString());
                }
            }
            else if (name.EndsWith(".json"))
            {
                if (published.TryGetValue(name.Substring(0, name.Length - ".json".Length), out config))
                {
                    if (config.path == null)
                    {
                        return (200, config.text);
                    }
                    if (File.Exists(config.path))
                    {
                        return (200, File.ReadAllText(config.path));
                    }
                }
            }
            return (404, "Not Found");
        }
    }
}
