/*
 * Loads a localisation table of integer-keyed strings from string.txt in StreamingAssets and
 * serves lookups through static helpers. Start runs the LoadLanguage coroutine, which fetches the
 * file with WWW, then Load parses it once through ByteReader; _isInited gates every lookup, so
 * before loading ends GetString returns the key as text and ContainsKey returns false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using UnityEngine.Events;

public class LanguageUtil : SingletonMono<LanguageUtil>
{
    public const string Path = "string.txt";
    private bool _isInited = false;
    private Dictionary<int, string> _languageDic = null;
    private static string Get(int key, string defaultStr = "") {
        return LanguageUtil.Ins.GetLanguageDicValue(key, defaultStr);
    }

    /// <summary>
    /// A missing or empty entry gives the key's digits, so key 42 returns "42"; a found entry such
    /// as "{0} coins" with argument 5 gives "5 coins".
    /// </summary>
    public static string GetString(int key, params object[] args) {
        string str = Get(key);
        if (string.IsNullOrEmpty(str))
            return key.ToString();

        return string.Format (str, args);
    }

    public static string FormatNewLine(string src) {
        return src.Replace("\\n", "\n");
    }

    public override void Init()
    {
    }

    /// <summary>
    /// 判断是否存在这个key
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool ContainsKey(int key)
    {
        return _isInited ? _languageDic.ContainsKey(key) : false;
    }

    /// <summary>
    /// Waits for the whole load and then logs the real time it took, in seconds.
    /// </summary>
    IEnumerator Start()
    {
        var startTime = Time.realtimeSinceStartup;
        yield return StartCoroutine(LoadLanguage());
        var endTime = Time.realtimeSinceStartup;
        Debug.Log("LoadStringCfgTime:" + (endTime - startTime));
    }

    /// <summary>
    /// 获取字符串根据key
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    string GetLanguageDicValue(int key, string defaultStr = "")
    {
        // Returns null rather than the default before loading, which GetString turns into the
        // key's text.
        if (!_isInited) {
            return null;
        }
        string val;
        if (_languageDic.TryGetValue(key, out val)) {
            return val;
        }
        Debug.LogWarning("key not found : " + key);
        // A missing key logs a warning, then falls back to defaultStr, or to the key's digits when
        // defaultStr is empty.
        return String.IsNullOrEmpty(defaultStr)?key.ToString():defaultStr;
    }
    /// <summary>
    /// 加载字典根据文本
    /// </summary>
    /// <param name="asset"></param>
    /// <returns></returns>
    bool Load(TextAsset asset)
    {
        // Only the first successful load counts; later calls return false and keep the existing
        // table.
        if (_isInited) return  false;
        ByteReader reader = new ByteReader(asset);
        _languageDic = ReadDictionary(reader);
        _isInited = true;
        return true;
    }

    bool Load(byte[] bytes)
    {
        if (_isInited) return false;
        ByteReader reader = new ByteReader(bytes);
        _languageDic = ReadDictionary(reader);
        _isInited = true;
        return true;
    }
    /// <summary>
    /// Builds a URL WWW can open for a file under StreamingAssets; a leading slash is stripped so
    /// the joined path has no double slash.
    /// </summary>
    static string GetStreamingAssetPathForWWW(string relPath)
    {
        if (relPath.Length > 0 && relPath[0] == '/')
        {
            relPath = relPath.Substring(1);
        }
        string res = string.Empty;
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
                res = "file:///" + Application.dataPath + "/StreamingAssets/" + relPath;
                break;

            case RuntimePlatform.Android:
                // The Android streaming assets path is used as it is, with no scheme added.
                res = Application.streamingAssetsPath + "/" + relPath;
                break;

            case RuntimePlatform.OSXEditor:
                res = "file://" + Application.dataPath + "/StreamingAssets/" + relPath;
                break;

            case RuntimePlatform.IPhonePlayer:
                res = "file://" + Application.streamingAssetsPath + "/" + relPath;
                break;

            default:
                res = Application.streamingAssetsPath + "/" + relPath;
                if (!res.Contains("://"))
                    res = "file://" + res;
                break;
        }

        return res;
    }

    IEnumerator LoadLanguage()
    {
        WWW www = new WWW(GetStreamingAssetPathForWWW(Path));
        yield return www;
        // On a failed request the table stays unloaded, so lookups keep returning key text.
        if (string.IsNullOrEmpty(www.error))
        {
            Load(www.bytes);
        }
        else
            Debug.LogError("ResMgr load string.txt failed:" + www.error);
    }

    Dictionary<int, string> ReadDictionary(ByteReader reader)
    {
        Dictionary<int, string> dict = new Dictionary<int, string>();
        char[] separator = new char[] { '=' };

        while (reader.canRead)
        {
            string line = reader.ReadLine();
            if (line == null) break;
            if (line.StartsWith("//")) continue;
            string[] split = line.Split(separator, 2, System.StringSplitOptions.RemoveEmptyEntries);

            if (split.Length == 2)
            {
                // A key that isn't an integer makes int.Parse throw, which ends the parse before
                // _isInited is set.
                var key = int.Parse(split[0].Trim());
                string val = split[1].Trim().Replace("\\n", "\n");
                dict[key] = val;
            }
        }
        return dict;
    }

}
