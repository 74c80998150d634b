using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Progress store over PlayerPrefs: an int is kept as an int, a list as one string of its items.
/// </summary>
public static class SaveData
{
    // リストの要素の区切り文字
    private const char SEPARATOR = ',';

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// Returns defaultValue when the key has never been saved.
    /// </summary>
    public static List<T> GetList<T>(string key, List<T> defaultValue)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }

        List<T> list = new List<T>();
        string saved = PlayerPrefs.GetString(key);
        if (saved.Length == 0)
        {
            return list;
        }
        foreach (string item in saved.Split(SEPARATOR))
        {
            list.Add((T)Convert.ChangeType(item, typeof(T), CultureInfo.InvariantCulture));
        }
        return list;
    }

    public static void SetList<T>(string key, List<T> value)
    {
        List<string> items = new List<string>(value.Count);
        foreach (T item in value)
        {
            items.Add(Convert.ToString(item, CultureInfo.InvariantCulture));
        }
        PlayerPrefs.SetString(key, string.Join(SEPARATOR.ToString(), items));
    }

    // ストレージへ書き込む
    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
