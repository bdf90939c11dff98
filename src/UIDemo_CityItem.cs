/*
 * Drives one city entry in the registration city list. SetInfo binds a JSON record's id and name
 * to the entry's own Text and Button. A click hands the city back to the register screen and
 * requests that city's schools from the server. A reply with errorcode 0 passes its data array to
 * the register screen as the school list.
 */
using UnityEngine;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

public class UIDemo_CityItem : MonoBehaviour {

    Text Content;
    Button Btn;

    JObject Data;
    string id;

    UIDemo_Register register;

    bool IsInit;

    void Init()
    {
        // Keeps the click listener from being added again when SetInfo is called on a reused
        // entry; without it one click would send the school request several times.
        if (!IsInit)
        {
            Content = transform.GetComponent<Text>();
            Btn = transform.GetComponent<Button>();
            Btn.onClick.AddListener(OnClickBtn);
            IsInit = true;
        }
    }

    public void SetInfo(JObject data, UIDemo_Register res)
    {
        Init();
        Data = data;
        register = res;
        // The record needs both an id and a name field; Content must already exist, so Init runs
        // first.
        id = data["id"].Value<string>();
        Content.text = data["name"].Value<string>();
    }

    void OnClickBtn()
    {
        register.CloseCityUI(Content.text, id);
        NetManager.Instance.getSchoolToServer(id, SchoolDataCall);
    }

    private void SchoolDataCall( string s )
    {
        Debug.Log("学校数据=：" + s);
        JObject msgJsonObj = JsonConvert.DeserializeObject<JObject>(s);
        if (msgJsonObj["errorcode"].Value<int>() == 0)
        {
            register.SchoolListData(msgJsonObj["data"].Value<JArray>());
        }
    }
}
