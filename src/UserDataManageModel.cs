/*
 * Records user actions for statistics. Each public method stands for one fixed event and passes
 * its id and a Chinese description to Report. Report logs both and hands only the id to
 * NetManager's SendStatisticsToServer. The methods take no arguments, so an event carries nothing
 * beyond its id.
 */
using UnityEngine;

/// <summary>
/// 用户行为统计：购书流程与阅读树的埋点事件，记到日志并上报统计接口（GlobalVars.NEWSTATISTICSURL）
/// </summary>
public class UserDataManageModel : Singleton<UserDataManageModel>
{
    /// <summary>
    /// 点击了仅会员可读的绘本
    /// </summary>
    public void Book_UserData15()
    {
        Report("Book_UserData15", "点击仅会员可读的绘本");
    }

    /// <summary>
    /// 点击了按全套出售的绘本，弹出全套购买
    /// </summary>
    public void Book_UserData17()
    {
        Report("Book_UserData17", "弹出全套购买");
    }

    /// <summary>
    /// 点击全套购买
    /// </summary>
    public void Book_UserData18()
    {
        Report("Book_UserData18", "点击全套购买");
    }

    /// <summary>
    /// 点击单本购买
    /// </summary>
    public void Book_UserData19()
    {
        Report("Book_UserData19", "点击单本购买");
    }

    /// <summary>
    /// 会员已到期，弹出续费提示
    /// </summary>
    public void Book_UserData20()
    {
        Report("Book_UserData20", "会员到期续费提示");
    }

    /// <summary>
    /// 鹿币购买绘本
    /// </summary>
    public void Book_UserData21()
    {
        Report("Book_UserData21", "鹿币购买绘本");
    }

    /// <summary>
    /// 会员鹿币不足
    /// </summary>
    public void Book_UserData22()
    {
        Report("Book_UserData22", "会员鹿币不足");
    }

    /// <summary>
    /// 支付后继续下载
    /// </summary>
    public void Book_UserData23()
    {
        Report("Book_UserData23", "支付后继续下载");
    }

    /// <summary>
    /// 阅读计划全部完成，打开奖励封面
    /// </summary>
    public void TreeMap_UserData13()
    {
        Report("TreeMap_UserData13", "阅读计划全部完成");
    }

    /// <summary>
    /// 阅读计划未全部完成，打开推荐封面
    /// </summary>
    public void TreeMap_UserData14()
    {
        Report("TreeMap_UserData14", "阅读计划未完成推荐");
    }

    /// <summary>
    /// The description reaches only the local log, so on the statistics side two events can be told
    /// apart only by eventId. Each id here matches its method name.
    /// </summary>
    private void Report(string eventId, string desc)
    {
        Debug.Log("用户行为统计：" + eventId + " " + desc);
        SingletonMonoBehaviour<NetManager>.Instance.SendStatisticsToServer(eventId);
    }
}
