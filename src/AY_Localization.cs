/*
 * Static localization lookup over AY_Data, where each language's texts live in a category named
 * after the language code and registered from the path "Data/" plus that code. Every getter
 * registers the current language lazily on first use. GetViewText reads subKey from the mainKey
 * node, then from the "Others" node, then falls back to the caller's default or "Unknow{0}".
 * GetText reads one key directly. The params overloads run the plain lookup and fill {0}, {1}…
 * from their arguments.
 */
using RalbeVex.Public;
using System;
using UnityEngine;

/// <summary>
/// Localization API。
/// 设置多语言：
///   AY_Localization.ChangeLanguage('en');
/// 获取多语言：
///   AY_Localization.GetText('Key');
///   AY_Localization.GetViewText('MainKey','SubKey');
/// 
/// 资源组织：Data/{多语言编码}/*.json
/// </summary>
public abstract class AY_Localization
{
    /// <summary>
    /// Language code used both as the AY_Data category name and as the folder suffix; "en" until
    /// changed.
    /// </summary>
    private static string language = "en";
    private static bool init = false;
    /// <summary>
    /// Node searched when the requested main node has no non-empty entry for the sub key.
    /// </summary>
    private static string defaultKey = "Others";
    /// <summary>
    /// 当前语言。
    /// </summary>
    public static string Language
    {
        // Assigning here only changes the code; registering that language's data is done by
        // ChangeLanguage.
        set { language = value; }
        get { return language; }
    }

    /// <summary>
    /// 初始化多语言环境。
    /// </summary>
    public static void InitLanguage()
    {
        init = true;
        //加载指定语种的多语言包...
        AY_Data.AddResourceCategory(Language, "Data/" + Language);
    }

    /// <summary>
    /// 获取视图文本。
    /// </summary>
    /// <param name="key"></param>
    /// <param name="subKey"></param>
    /// <param name="dyncStrings"></param>
    /// <returns></returns>
    public static string GetViewText(string key, string subKey, params string[] dyncStrings)
    {
        if (!init)
            InitLanguage();

        // The cast selects the overload with the default-text parameter, so this call does not
        // come back into this params method.
        var str = GetViewText(key, subKey, (string)null);

        // Example: a stored "Level {0}" with dyncStrings {"3"} gives "Level 3".
        return String.Format(str, dyncStrings);
    }

    /// <summary>
    /// 获取视图文本。
    /// </summary>
    /// <param name="mainKey"></param>
    /// <param name="subKey"></param>
    /// <param name="def"></param>
    /// <returns></returns>
    public static string GetViewText(string mainKey, string subKey, string def = null)
    {
        if (!init)
            InitLanguage();

        string ret = null;
        // Example: GetViewText("Shop", "Title") tries the Shop node's Title, then Others' Title.
        var jsonData = AY_Data.GetJsonNode(Language, mainKey);
        ret = jsonData[subKey];
        if (string.IsNullOrEmpty(ret))
        {
            ret = AY_Data.GetJsonNode(Language, defaultKey)[subKey];
        }
        if (string.IsNullOrEmpty(ret))
        {
            if (def != null)
                return def;
            // The {0} lets the formatting overloads put their first argument into the placeholder
            // text.
            ret = "Unknow{0}";
        }
        return ret;
    }

    /// <summary>
    /// 获取文本。
    /// </summary>
    /// <param name="key"></param>
    /// <param name="dyncStrings"></param>
    /// <returns></returns>
    public static string GetText(string key, params string[] dyncStrings)
    {
        if (!init)
            InitLanguage();

        var str = GetText(key);

        return String.Format(str, dyncStrings);
    }

    /// <summary>
    /// 获取文本。
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static string GetText(string key)
    {
        if (!init)
            InitLanguage();

        string ret = AY_Data.GetString(Language, key);
        if (string.IsNullOrEmpty(ret))
        {
            ret = "Unknow{0}";
        }
        return ret;
    }

    /// <summary>
    /// 改变多语言设置。
    /// </summary>
    /// <param name="language"></param>
    public static void ChangeLanguage(string language)
    {
        Language = language;

        //加载指定语种的多语言包...
        AY_Data.AddResourceCategory(Language, "Data/" + Language);

        OnLanguageChanged();
    }

    private static void OnLanguageChanged()
    {
    }
}
