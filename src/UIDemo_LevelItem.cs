/*
 * Binds one level choice to its Button. SetInfo stores the record's id and level, and a click asks
 * the server to set that level id. A reply with errorcode 0 makes the id the model's UserLevelId
 * and tells the select-level screen to show the menu.
 */
using UnityEngine;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

public class UIDemo_LevelItem : MonoBehaviour {

    string id;
    string level;
    Button Btn;

    UIDemo_SelectLevel selectLevel;

    bool IsInit;

    void Init()
    {
        // Prevents a second listener when SetInfo is called again on the same entry.
        if (!IsInit)
        {
            Btn = transform.GetComponent<Button>();
            Btn.onClick.AddListener(OnClickBtn);
            IsInit = true;
        }
    }

    public void SetInfo(JObject info, UIDemo_SelectLevel s)
    {
        Init();
        selectLevel = s;
        id = info["id"].Value<string>();
        level = info["level"].Value<string>();
    }

    void OnClickBtn()
    {
        Debug.Log("点击设置等级");
        NetManager.Instance.getSetLevelToServer(id, SetLevelCall);
    }

    private void SetLevelCall(string s)
    {
        Debug.Log("设置等级数据=：" + s);
        JObject msgJsonObj = JsonConvert.DeserializeObject<JObject>(s);
        if (msgJsonObj["errorcode"].Value<int>() == 0)
        {
            // The model is updated only after the server accepts the level, so a failed reply
            // leaves the previous level in place.
            Singleton<UIDemo_Model>.Instance.UserLevelId = id;
            selectLevel.ShowMenu();
        }
    }
}
