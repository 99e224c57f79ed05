// Stand-in for the Unity engine's WWW: a GET (url only) or POST (url and body) request, answered
// at construction by the server stand-in registered for the URL's host (Servers.WebServers).
// With none registered it ends as an unreachable host does. No real network is touched.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using Servers;

namespace UnityEngine
{
    public sealed class WWW
    {
        public bool isDone { get; private set; }

        /// <summary>
        /// Null on success; "status reason" for an HTTP error, or the network error.
        /// </summary>
        public string error { get; private set; }

        public string text { get; private set; }

        public byte[] bytes { get; private set; }

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, byte[] postData)
        {
            string method = postData == null ? "GET" : "POST";
            Uri uri;
            int status;
            string response;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                error = "Malformed URL";
            }
            else if (!WebServers.TrySend(method, uri.Host, uri.AbsolutePath, postData, out status, out response))
            {
                error = "Cannot resolve destination host";
            }
            else
            {
                text = response ?? string.Empty;
                bytes = Encoding.UTF8.GetBytes(text);
                if (status < 200 || status >= 300)
                {
                    error = status + " " + new HttpResponseMessage((HttpStatusCode)status).ReasonPhrase;
                }
            }
            if (text == null)
            {
                text = string.Empty;
                bytes = new byte[0];
            }
            isDone = true;
        }
    }
}
