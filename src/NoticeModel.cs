/*
 * Stores a notice's code, content, team and time, then decides whether to show NoticeView.
 */
using UnityEngine;

public class NoticeModel : Singleton<NoticeModel>
{
    public string Code;
    public string Content;
    public string Team;
    public string Time;

    public void OpenNotice(string code,string content,string team,string time,bool isMain=false,System.Action call=null)
    {
        Code = code;
        Content = content;
        Team = team;
        Time = time;
        // For the main call, only code "2" opens the notice and passes the callback on; any other
        // code runs the callback at once. Otherwise only code "1" opens it, without a callback,
        // and other codes do nothing.
        if(isMain)
        {
            if (Code == "2")
            {
                Singleton<PanelManager>.Instance.OpenPanel(UIPanelType.Notice, false, true);
                NoticeView panel = ResManager.GetInstance().GetCompentForID<NoticeView>(UIPanelType.Notice);
                panel.SetInfo(Code, Content, Team, Time, call);
            }
            else
            {
                if (call != null)
                    call();
            }
        }
        else
        {
            if(Code=="1")
            {
                Singleton<PanelManager>.Instance.OpenPanel(UIPanelType.Notice, false, true);
                NoticeView panel = ResManager.GetInstance().GetCompentForID<NoticeView>(UIPanelType.Notice);
                panel.SetInfo(Code, Content, Team, Time);
            }
        }
    }
}
