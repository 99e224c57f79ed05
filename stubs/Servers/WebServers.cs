// Stand-in for the network between the game and its servers: a table of the in-memory server
// stand-ins by host name, which WWW hands each request to. Nothing here touches a real network.
using System;
using System.Collections.Generic;

namespace Servers
{
    public static class WebServers
    {
        /// <summary>
        /// Every request answered by a registered server, in order, as "METHOD host/path status".
        /// </summary>
        public static readonly List<string> Requests = new List<string>();

        private static readonly Dictionary<string, Func<string, string, byte[], (int status, string text)>> servers =
            new Dictionary<string, Func<string, string, byte[], (int status, string text)>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Makes handler answer every request to host. It gets the method ("GET" or "POST"), the
        /// path and the body (null for a GET), and returns the HTTP status and the response text.
        /// </summary>
        public static void Register(string host, Func<string, string, byte[], (int status, string text)> handler)
        {
            servers[host] = handler;
        }

        public static void Unregister(string host)
        {
            servers.Remove(host);
        }

        public static void Clear()
        {
            servers.Clear();
            Requests.Clear();
        }

        /// <summary>
        /// Returns false when no server is registered for the host.
        /// </summary>
        public static bool TrySend(string method, string host, string path, byte[] body, out int status, out string text)
        {
            Func<string, string, byte[], (int status, string text)> handler;
            if (!servers.TryGetValue(host, out handler))
            {
                status = 0;
                text = null;
                return false;
            }
            (int status, string text) response = handler(method, path, body);
            status = response.status;
            text = response.text;
            Requests.Add(method + " " + host + path + " " + status);
            return true;
        }
    }
}
