/*
 * Fills the start screen's clip list each time the panel is enabled, and switches to the level
 * panel on request. OnEnable asks the server for the current level's main data and passes GetInfo
 * as the reply handler. GetInfo parses the JSON, keeps the recommended video id, and hands the
 * list to GetContentData. GetContentData shows one prepared child per entry and gives each child
 * its JSON object. The level button hides this panel and the menu, then shows the level panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
public class UIDemo_Start : MonoBehaviour 
{
    public Button LevelBtn;
    public GameObject LevelUI;

    public GameObject contentObj;

    public GameObject MenuUI;
    private string mainId;
    void Start () 
    {
        LevelBtn.onClick.AddListener(OnClickLevelBtn);
	}
	
    /// <summary>
    /// This runs on every enable, not only the first, so returning to the panel refetches the list.
    /// With an empty level id no request is sent and the previous content stays.
    /// </summary>
    private void OnEnable()
    {
        if (!string.IsNullOrEmpty(Singleton<UIDemo_Model>.Instance.UserLevelId))
        {
            SingletonMonoBehaviour<NetManager>.Instance.getMainToServer(Singleton<UIDemo_Model>.Instance.UserLevelId, GetInfo);
        }
    }

    private void GetInfo(string str)
    {
        Debug.Log("首页信息：" + str);

        JObject jb = JsonConvert.DeserializeObject<JObject>(str);
        // Only errorcode 0 is handled. Any other code leaves the shown children and mainId
        // unchanged.
        int code = jb["errorcode"].Value<int>();
        if (code == 0)
        {
            mainId = jb["data"]["recomment"]["video_id"].Value<string>();
            JArray jarray = jb["data"]["list"].Value<JArray>();

            GetContentData(jarray);
        }
    }

    private void GetContentData(JArray jarray)
    {
        // contentObj must already hold at least as many children as the list has entries. Every
        // child is hidden first, so children beyond the list don't keep the previous level's clips.
        for (int i = 0; i < contentObj.transform.childCount; i++)
        {
            contentObj.transform.GetChild(i).gameObject.SetActive(false);
        }
        for (int i=0;i<jarray.Count;i++)
        {
            Transform child = contentObj.transform.GetChild(i);
            child.gameObject.SetActive(true);
            UIDemo_StartItem item = child.GetComponent<UIDemo_StartItem>();
            // Child i gets the i-th entry, so the on-screen order follows the server list order.
            item.SetInfo(jarray[i].Value<JObject>());
        }
    }
    void OnClickLevelBtn()
    {
        Debug.Log("点击难度");
        gameObject.SetActive(false);
        MenuUI.SetActive(false);
        LevelUI.SetActive(true);
    }
}
