/*
 * Notice panel whose parts are looked up lazily on the first SetInfo; tapping the background acts
 * on the stored code.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NoticeView : MonoBehaviour 
{
    private bool IsInit;
    private System.Action CallBack;
    private Button BG;
    private Text Content;
    private Text Team;
    private Text Time;
    private string Code;


    private void Init()
    {
        // IsInit keeps repeated SetInfo calls from adding the click listener twice.
        if(!IsInit)
        {
            BG = transform.Find("BGBottom").GetComponent<Button>();
            Content = transform.Find("Content").GetComponent<Text>();
            Team = transform.Find("Team").GetComponent<Text>();
            Time = transform.Find("Time").GetComponent<Text>();

            BG.onClick.AddListener(OnClickBG);

            IsInit = true;
        }
    }

    public void SetInfo(string code,string content,string team,string time,System.Action call=null)
    {
        Init();
        Code = code;
        Content.text = content;
        Team.text = team;
        Time.text = time;
        CallBack = call;
    }

    private void OnClickBG()
    {
        // Code "1" quits the application; code "2" removes the panel and then runs the callback
        // given to SetInfo; other codes do nothing on tap.
        if(Code=="1")
        {
            Application.Quit();
        }
        else if (Code == "2")
        {
            Singleton<PanelManager>.Instance.DeletePanel(UIPanelType.Notice);
            if (CallBack != null)
                CallBack();
        }
    }
}
