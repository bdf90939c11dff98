/*
 * Loads the string table for the current language from Resources/Languages and serves lookups by
 * key. The language is kept in PlayerPrefs under "Language". On first read it is chosen from the
 * system language and saved. Setting a new value saves it, reloads the table and refreshes every
 * active Localizer.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class Localization : Singleton<Localization>
{
    public static readonly string CHINESE = "cn";
    public static readonly string ENGLISH = "en";

    private JObject languageMap;

    public Localization()
    {
        Load();
    }

    /// <summary>
    /// 得到系统当前语言
    /// </summary>
    public string CurrentLanguage
    {
        get
        {
            // An empty stored value means none was saved yet. Any Chinese system variant maps to
            // "cn" and everything else to "en".
            if (PlayerPrefs.GetString("Language").Length == 0)
            {
                if (Application.systemLanguage == SystemLanguage.Chinese ||
                    Application.systemLanguage == SystemLanguage.ChineseSimplified ||
                    Application.systemLanguage == SystemLanguage.ChineseTraditional)
                {
                    return Save(CHINESE);
                }

                return Save(ENGLISH);
            }

            return PlayerPrefs.GetString("Language");
        }
        set
        {
            string currentLng = PlayerPrefs.GetString("Language");
            if (currentLng != value)
            {
                Save(value);
                // Save must come before Load, because Load reads CurrentLanguage to pick the file;
                // reversed, it would reload the old table.
                Load();
                ReplaceTexts();
                DebugLogManager.DebugInfo("Language is " + value);
            }
        }
    }

    /// <summary>
    /// Loading goes through the CurrentLanguage getter, so on a first run constructing this object
    /// also writes the detected language to PlayerPrefs.
    /// </summary>
    private void Load()
    {
        // 获取Resources/Languages/目录下的文件
        var jsonFile = Resources.Load<TextAsset>(string.Format("Languages/{0}", CurrentLanguage)).ToString();
        // 将读取的json文件转换为特定对象
        languageMap = JsonConvert.DeserializeObject<JObject>(jsonFile);
    }

    /// <summary>
    /// 保存本地语言命令
    /// </summary>
    /// <param name="langStr"></param> cn or en
    /// <returns></returns>
    private string Save(string langStr)
    {
        PlayerPrefs.SetString("Language", langStr);
        PlayerPrefs.Save();
        return langStr;
    }

    /// <summary>
    ///文字话管理 里面使用过 Localizer 的都重新获取文本
    /// </summary>
    private void ReplaceTexts()
    {
        // FindObjectsOfType returns only active objects, so inactive Localizers keep their old
        // text.
        Localizer[] Localizes = UnityEngine.Object.FindObjectsOfType<Localizer>();

        foreach (var item in Localizes)
        {
            item.SetLanguage();
        }
    }

    /// <summary>
    /// 重写[]属性
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public string this[string key]
    {
        get
        {
            JToken newJtoken = null; 
            // A missing key throws instead of returning a fallback, so each Key set on a Localizer
            // has to exist in every language file.
            if (!languageMap.TryGetValue(key, out newJtoken))  //通过查看JSON文件返回对应的信息
            {
                throw new ArgumentException("The key, \"" + key + "\" was not present in the json file.");
            }

            return newJtoken.Value<string>();
        }
    }
}
