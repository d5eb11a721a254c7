// Stands in for NGUI Localization: texts by key from the "Localization" text resource (a CSV whose first
using System.Collections.Generic;
using UnityEngine;

// row is KEY and the language names), in the chosen language; a key with no text gives the key itself.
public static class Localization
{
    static Dictionary<string, string> mDictionary;
    static string mLanguage;

    public static string language
    {
        get => mLanguage;
        set
        {
            if (mLanguage == value && mDictionary != null) return;
            mLanguage = value;
            Load();
        }
    }

    static void Load()
    {
        mDictionary = new Dictionary<string, string>();
        TextAsset asset = Resources.Load<TextAsset>("Localization");
        if (asset == null || asset.bytes == null) return;
        ByteReader reader = new ByteReader(asset);
        List<string> header = reader.ReadCSV();
        if (header == null || header.Count < 2) return;
        int column = Mathf.Max(1, header.IndexOf(mLanguage));
        List<string> row;
        while ((row = reader.ReadCSV()) != null)
            if (row.Count > column && row[0].Length > 0) mDictionary[row[0]] = row[column].Replace("\\n", "\n");
    }

    public static string Get(string key)
    {
        if (mDictionary == null) Load();
        if (key == null) return null;
        return mDictionary.TryGetValue(key, out string text) ? text : key;
    }
}
