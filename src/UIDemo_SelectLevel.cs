/*
 * Each time the panel is enabled, it requests all difficulty levels and loads the first two groups
 * of the reply into the existing UIDemo_LevelItem children under Level1 and Level2. ShowMenu hides
 * the panel and shows the main menu.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class UIDemo_SelectLevel : MonoBehaviour
{
    /// <summary>
    /// UI管理器
    /// </summary>
    public UIDemo_Manager manager;
    /// <summary>
    /// 等级1内容
    /// </summary>
    public GameObject Level1;
    /// <summary>
    /// 等级2内容
    /// </summary>
    public GameObject Level2;

    /// <summary>
    /// Each enable sends a fresh request, so reopening the panel refreshes its items.
    /// </summary>
    private void OnEnable()
    {
        // 获取所有等级难度
        SingletonMonoBehaviour<NetManager>.Instance.getAllLevelToServer(AllLevelDataCall);
    }
    /// <summary>
    /// 获取到服务器所有等级字典信息
    /// </summary>
    /// <param name="s"></param>
    private void AllLevelDataCall(string s)
    {
        Debug.Log("难度等级数据=：" + s);
        JObject jo = JsonConvert.DeserializeObject<JObject>(s);
        // On any other errorcode the items keep whatever they showed before.
        if ((int)jo["errorcode"] == 0)
        {
            // data[0] feeds Level1 and data[1] feeds Level2.
            Level1Data((JArray)jo["data"][0]["list"]);
            Level2Data((JArray)jo["data"][1]["list"]);
        }
    }

    /// <summary>
    /// 等级1 信息
    /// </summary>
    /// <param name="jarray"></param>
    private void Level1Data(JArray jarray)
    {
        int len = Level1.transform.childCount;
        // The loop runs over the children, not the array. The list must have at least as many
        // entries as there are children, and extra entries are ignored.
        for (int i = 0; i < len; i++)
        {
            Level1.transform.GetChild(i).GetComponent<UIDemo_LevelItem>().SetInfo((JObject)jarray[i], this);
        }
    }

    /// <summary>
    /// 等级2 信息
    /// </summary>
    /// <param name="jarray"></param>
    private void Level2Data(JArray jarray)
    {
        int len = Level2.transform.childCount;
        for (int i = 0; i < len; i++)
        {
            Level2.transform.GetChild(i).GetComponent<UIDemo_LevelItem>().SetInfo((JObject)jarray[i], this);
        }
    }

    /// <summary>
    /// 打开主面板
    /// </summary>
    public void ShowMenu()
    {
        gameObject.SetActive(false);
        manager.ShowMain(true);
    }
}
