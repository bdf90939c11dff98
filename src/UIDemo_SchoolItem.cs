/*
 * Turns an entry created by UIDemo_Register into a clickable school. SetInfo stores the JSON id
 * and shows the name, and a click reports both back to the register panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

public class UIDemo_SchoolItem : MonoBehaviour
{
    private Text Content;

    private Button Btn;

    private JObject Data;

    private string id;

    private UIDemo_Register register;

    private bool IsInit;

    private void Init()
    {
        // The listener is added only once, even if SetInfo runs again.
        if (!IsInit)
        {
            Content = transform.GetComponent<Text>();
            Btn = transform.GetComponent<Button>();
            //添加 Btn 点击 响应
            Btn.onClick.AddListener(OnClickBtn);
            IsInit = true;
        }
    }
    /// <summary>
    /// 设置学校 item 信息
    /// </summary>
    /// <param name="data"></param>
    public void SetInfo(JObject data, UIDemo_Register res)
    {
        Init();
        Data = data;
        register = res;
        id = (string)data["id"];
        Content.text = (string)data["name"];
    }

    /// <summary>
    /// 点击 item 按钮
    /// </summary>
    private void OnClickBtn()
    {
        // This sends the displayed name, so the register panel shows exactly the text in the list.
        register.CloseSchoolUI(Content.text, id);
    }
}
