using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small shared helpers: logging, timestamps, curves, weighted random picks, alpha over a subtree
/// and the score server's xor encoding.
/// </summary>
public static class Utils
{
    static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Writes through Debug.Log, so it is quiet unless the environment setting UNITY_LOG is set.
    /// </summary>
    public static void Log(string msg)
    {
        Debug.Log(msg);
    }

    /// <summary>
    /// Seconds since 1970-01-01 UTC; a local date is converted to UTC first.
    /// </summary>
    public static double ConvertToUnixTimestamp(DateTime date)
    {
        return (date.ToUniversalTime() - epoch).TotalSeconds;
    }

    /// <summary>
    /// Seconds from 1970-01-01 to the date's own clock reading, with no time zone conversion, so
    /// DateTime.Now gives local wall-clock seconds.
    /// </summary>
    public static double ConvertToLocalTimestamp(DateTime date)
    {
        return (date - new DateTime(1970, 1, 1)).TotalSeconds;
    }

    /// <summary>
    /// Point at t (0 to 1) on the cubic Bezier curve from p0 to p3 with control points p1 and p2.
    /// </summary>
    public static Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        float u = 1 - t;
        return p0 * (u * u * u) + p1 * (3 * u * u * t) + p2 * (3 * u * t * t) + p3 * (t * t * t);
    }

    /// <summary>
    /// Picks an index with probability proportional to its weight; with no positive weight it
    /// returns 0.
    /// </summary>
    public static int RandomIndex(int[] weights)
    {
        int total = 0;
        for (int i = 0; i < weights.Length; i++)
        {
            total += weights[i];
        }
        if (total <= 0)
        {
            return 0;
        }
        int r = UnityEngine.Random.Range(0, total);
        for (int i = 0; i < weights.Length; i++)
        {
            r -= weights[i];
            if (r < 0)
            {
                return i;
            }
        }
        return weights.Length - 1;
    }

    /// <summary>
    /// Sets the alpha of every UI graphic and sprite on t and under it.
    /// </summary>
    public static void SetAlpha(Transform t, float alpha)
    {
        Graphic[] graphics = t.GetComponentsInChildren<Graphic>(true);
        for (int i = 0; i < graphics.Length; i++)
        {
            Color c = graphics[i].color;
            graphics[i].color = new Color(c.r, c.g, c.b, alpha);
        }
        SpriteRenderer[] sprites = t.GetComponentsInChildren<SpriteRenderer>(true);
        for (int i = 0; i < sprites.Length; i++)
        {
            Color c = sprites[i].color;
            sprites[i].color = new Color(c.r, c.g, c.b, alpha);
        }
    }

    /// <summary>
    /// Fades the alpha of every UI graphic and sprite on t and under it to alpha over duration
    /// seconds. A new fade on the same object replaces the running one.
    /// </summary>
    public static void CrossFadeAlpha(Transform t, float alpha, float duration)
    {
        AlphaFade fade = t.GetComponent<AlphaFade>();
        if (fade == null)
        {
            fade = t.gameObject.AddComponent<AlphaFade>();
        }
        fade.Begin(alpha, duration);
    }

    /// <summary>
    /// True on a 4:3 screen, the iPad's shape, in either orientation.
    /// </summary>
    public static bool IsIpad()
    {
        float aspect = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
        return Mathf.Abs(aspect - 4f / 3f) < 0.01f;
    }

    public static int ArrayIndexOf(string[] array, string value)
    {
        return Array.IndexOf(array, value);
    }

    /// <summary>
    /// Xors each character of data with the key's character at the same place, the key repeating.
    /// Applying it twice with the same key gives data back.
    /// </summary>
    public static string xor(string data, string key)
    {
        char[] result = new char[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            result[i] = (char)(data[i] ^ key[i % key.Length]);
        }
        return new string(result);
    }

    /// <summary>
    /// Runs one CrossFadeAlpha: each graphic and sprite goes from its alpha at the start to the
    /// target alpha in a straight line over the duration, then the component removes itself.
    /// </summary>
    public class AlphaFade : MonoBehaviour
    {
        private Graphic[] graphics;
        private SpriteRenderer[] sprites;
        private float[] graphicFrom;
        private float[] spriteFrom;
        private float to;
        private float duration;
        private float timer;

        public void Begin(float alpha, float time)
        {
            graphics = GetComponentsInChildren<Graphic>(true);
            sprites = GetComponentsInChildren<SpriteRenderer>(true);
            graphicFrom = new float[graphics.Length];
            for (int i = 0; i < graphics.Length; i++)
            {
                graphicFrom[i] = graphics[i].color.a;
            }
            spriteFrom = new float[sprites.Length];
            for (int i = 0; i < sprites.Length; i++)
            {
                spriteFrom[i] = sprites[i].color.a;
            }
            to = alpha;
            duration = time;
            timer = 0f;
        }

        void Update()
        {
            timer += Time.deltaTime;
            float t = (duration > 0f) ? Mathf.Min(timer / duration, 1f) : 1f;
            for (int i = 0; i < graphics.Length; i++)
            {
                Color c = graphics[i].color;
                graphics[i].color = new Color(c.r, c.g, c.b, graphicFrom[i] + (to - graphicFrom[i]) * t);
            }
            for (int i = 0; i < sprites.Length; i++)
            {
                Color c = sprites[i].color;
                sprites[i].color = new Color(c.r, c.g, c.b, spriteFrom[i] + (to - spriteFrom[i]) * t);
            }
            if (t >= 1f)
            {
                Destroy(this);
            }
        }
    }
}
