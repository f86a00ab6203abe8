/*
 * Static helpers that place a prefab instance under a parent, format a countdown, compare date
 * strings by day, and read or write JSON with Newtonsoft.Json. Reads take their text from AY_File,
 * from Resources unless the DataType is Persistent. Empty or missing text gives default(T) rather
 * than an exception.
 */
using System;
using Newtonsoft.Json;
using RalbeVex.Public;
using UnityEngine;

public static class CommonUtils
{
    //带类型名的json,使List<BaseGridData>保留子类
    private static readonly JsonSerializerSettings polySettings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.Auto
    };

    public static GameObject CreateObject(GameObject prefab, Transform parent)
    {
        // SetParent keeps world position by default, so scale and local position are reset after
        // it.
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        go.transform.SetParent(parent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    /// <summary>
    /// 剩余时间文本:mm:ss,超过一小时h:mm:ss
    /// </summary>
    public static string GetTimeText(float seconds)
    {
        // Rounds up and clamps negatives to 0, so 0.2 s left shows 00:01; 3725.4 s → 3726 →
        // "1:02:06".
        int total = Mathf.Max(0, Mathf.CeilToInt(seconds));
        int hours = total / 3600;
        if (hours > 0)
        {
            return string.Format("{0}:{1:D2}:{2:D2}", hours, total / 60 % 60, total % 60);
        }
        return string.Format("{0:D2}:{1:D2}", total / 60, total % 60);
    }

    /// <summary>
    /// 两个日期字符串(DateTime.ToString("d"))是否同一天
    /// </summary>
    public static bool checkIsSameDay(string date1, string date2)
    {
        DateTime day1, day2;
        // False if either string fails to parse with the current culture.
        return DateTime.TryParse(date1, out day1) && DateTime.TryParse(date2, out day2) && day1.Date == day2.Date;
    }

    public static T CreateObjFromFile<T>(string path, DataType dataType = DataType.Project)
    {
        string text = ReadText(path, dataType);
        if (string.IsNullOrEmpty(text))
        {
            return default(T);
        }
        return JsonConvert.DeserializeObject<T>(text);
    }

    /// <summary>
    /// 读取SerializePolyObject写的文件;没有或损坏时返回null
    /// </summary>
    public static T CreatePolymorphismObjFromFile<T>(string path, DataType dataType)
    {
        string text = ReadText(path, dataType);
        if (string.IsNullOrEmpty(text))
        {
            return default(T);
        }
        // A broken file is logged and then treated like a missing one.
        try
        {
            return JsonConvert.DeserializeObject<T>(text, polySettings);
        }
        catch (JsonException e)
        {
            GameDebug.LogError("error", string.Format("{0} is broken: {1}", path, e.Message));
            return default(T);
        }
    }

    public static string SerializePolyObject(object obj)
    {
        // Shares the reader's settings so the $type names written for subclasses read back.
        return JsonConvert.SerializeObject(obj, polySettings);
    }

    private static string ReadText(string path, DataType dataType)
    {
        if (dataType == DataType.Persistent)
        {
            return AY_File.ReadFromFile(path);
        }
        return AY_File.ReadFromResources(path);
    }
}
