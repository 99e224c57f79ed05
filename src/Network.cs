/*
 * Posts UTF-8 encoded string bodies with WWW from a coroutine, then passes the finished request
 * and the caller's request id to an optional callback. The most recently awakened instance is
 * available through Current, which is cleared when any instance is destroyed.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class Network : MonoBehaviour 
{
    private static Network current;
    public static Network Current
    {
        get { return current; }
    }

    private void Awake()
    {
        current = this;
    }

    private void OnDestroy()
    {
        current = null;
    }

    private IEnumerator _Post(string url, string data, OnNetworkResponse callback, string requestId)
    {
        var www = new WWW(url, Encoding.UTF8.GetBytes(data));
        yield return www;

        if (www.isDone && null != callback)
        {
            callback(www, requestId);
        }
    }

    public void DoPost(string url, string data, OnNetworkResponse callback = null, string requestId = null)
    {
        StartCoroutine(_Post(url, data, callback, requestId));
    }
}
