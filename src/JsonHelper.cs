/*
 * Reads typed values from LitJson objects by key. Each getter returns its default when the data is
 * null, is not an object, lacks the key, or holds a type the getter does not handle. The numeric
 * getters accept int, long or double JSON values and convert between them, and GetFloat goes
 * through GetDouble.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class JsonHelper 
{
    public static bool ContainsKey(JsonData data, string key)
    {
        if (null != data && data.IsObject)
        {
            // The object is queried through its IDictionary interface, so a missing key is
            // detected without indexing it.
            var dic = data as IDictionary;
            if (null != dic)
            {
                return dic.Contains(key);
            }
        }
        return false;
    }

    public static bool GetBool(JsonData data, string key, bool defaults = false)
    {
        if (ContainsKey(data, key))
        {
            var tmp = data[key];
            if (null != tmp)
            {
                if (tmp.IsBoolean) return (bool) tmp;
                if (tmp.IsInt) return 0 != (int)tmp;
                if (tmp.IsLong) return 0 != (long)tmp;
                // A double counts as true unless Mathf.Approximately treats it as zero after
                // narrowing to float.
                if (tmp.IsDouble) return !Mathf.Approximately(0, (float)(double)tmp);
            }
        }
        return defaults;
    }

    public static int GetInt(JsonData data, string key, int defaults = 0)
    {
        if (ContainsKey(data, key))
        {
            var tmp = data[key];
            if (null != tmp)
            {
                if (tmp.IsInt) return (int)tmp;
                // Long and double values are narrowed with plain casts: 2.9 and -2.9 become 2 and
                // -2, and a long beyond int range is narrowed without any range check.
                if (tmp.IsLong) return (int)(long)tmp;
                if (tmp.IsDouble) return (int)(double)tmp;
            }
        }
        return defaults;
    }

    public static long GetLong(JsonData data, string key, long defaults = 0)
    {
        if (ContainsKey(data, key))
        {
            var tmp = data[key];
            if (null != tmp)
            {
                if (tmp.IsLong) return (long)tmp;
                if (tmp.IsInt) return (int)tmp;
                if (tmp.IsDouble) return (long)(double)tmp;
            }
        }
        return defaults;
    }

    public static float GetFloat(JsonData data, string key, float defaults = 0)
    {        
        return (float)GetDouble(data, key, defaults);
    }

    public static double GetDouble(JsonData data, string key, double defaults = 0)
    {
        if (ContainsKey(data, key))
        {
            var tmp = data[key];
            if (null != tmp)
            {
                if (tmp.IsDouble) return (double)tmp;
                if (tmp.IsInt) return (int)tmp;
                if (tmp.IsLong) return (long)tmp;
            }
        }
        return defaults;
    }

    public static string GetString(JsonData data, string key, string defaults = null)
    {
        if (ContainsKey(data, key))
        {
            var tmp = data[key];
            // Only JSON strings are returned; a numeric value under the key yields the default
            // rather than its text.
            if (null != tmp && tmp.IsString)
            {
                return (string)tmp;
            }
        }
        return defaults;
    }
}
