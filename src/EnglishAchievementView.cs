/*
 * Paged English book list. Each time the panel is shown, it clears the shared row list and
 * requests page 1. The first reply builds the scroll list and enables pull-to-load only when it
 * holds rows. Later pages, requested through UpdateMsgInfo, append rows and tell the pull handler
 * how many arrived. LastPage stops a page at or below the highest one already requested from being
 * fetched again.
 */
using Newtonsoft.Json.Linq;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 英语学习记录（面板87）：按页取英文绘本列表，上拉加载下一页
/// </summary>
public class EnglishAchievementView : MonoBehaviour
{
    public DataSourceMgr dataSourceMgr;
    /// <summary>
    /// Set once page 1 has been parsed, whether or not it held rows.
    /// </summary>
    public bool IsGetData;
    private AchievementPullToMore achievementPullToMore;
    private Button Return;
    private int LastPage;   //已请求的最大页码

    private void Awake()
    {
        achievementPullToMore = transform.Find("ScrollView_TopToBottom").GetComponent<AchievementPullToMore>();
        // The list is set up only once the first page has arrived (see MsgInfoCallBack).
        achievementPullToMore.enabled = false;
        dataSourceMgr = transform.Find("DataSourceMgr").GetComponent<DataSourceMgr>();
        Return = transform.Find("TitleBG/Return").GetComponent<Button>();
        Return.onClick.AddListener(OnClickReturn);
    }

    /// <summary>
    /// 每次显示清空列表，重新取第1页
    /// </summary>
    private void OnEnable()
    {
        IsGetData = false;
        // Reset to 1 because page 1 is requested here, so a later UpdateMsgInfo("1") is ignored.
        LastPage = 1;
        Singleton<EnglishAchievementModel>.Instance.MsgInfoList.Clear();
        SingletonMonoBehaviour<NetManager>.Instance.getEnglishBookListToServer("1", MsgInfoCallBack);
    }

    private void OnClickReturn()
    {
        Singleton<PanelManager>.Instance.DeletePanel(87);
    }

    /// <summary>
    /// 第1页：info为行的数组；有数据时才建立列表、开启上拉加载
    /// </summary>
    private void MsgInfoCallBack(string str)
    {
        JObject jsondata = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str);
        if (jsondata != null)
        {
            IsGetData = true;
            AddRows(jsondata["info"].Value<JArray>());
            // Example: a page 1 with 10 rows sets a total of 10. With 0 rows, the list is never
            // built and pull-to-load stays off.
            dataSourceMgr.mTotalDataCount = Singleton<EnglishAchievementModel>.Instance.MsgInfoList.Count;
            if (dataSourceMgr.mTotalDataCount > 0)
            {
                dataSourceMgr.Init();
                achievementPullToMore.enabled = true;
            }
        }
    }

    /// <summary>
    /// 取第page页；同一页只请求一次（列表底部提示条会被多次创建）
    /// </summary>
    public void UpdateMsgInfo(string page)
    {
        // Example: after pages 1 and 2, a call with "2" returns at once, while "3" sends a
        // request.
        int pageNo = int.Parse(page);
        if (pageNo <= LastPage)
        {
            return;
        }
        LastPage = pageNo;
        SingletonMonoBehaviour<NetManager>.Instance.getEnglishBookListToServer(page, UpdateMsgInfoCallBack);
    }

    /// <summary>
    /// 下一页：上拉加载的条数为这一页的行数（为0时不再加载）
    /// </summary>
    private void UpdateMsgInfoCallBack(string str)
    {
        JObject jsondata = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str);
        if (jsondata != null)
        {
            JArray rows = jsondata["info"].Value<JArray>();
            // Set before the rows are added, and counts this page alone.
            achievementPullToMore.mLoadMoreCount = rows.Count;
            AddRows(rows);
        }
    }

    private void AddRows(JArray rows)
    {
        foreach (JToken row in rows)
        {
            Singleton<EnglishAchievementModel>.Instance.MsgInfoList.Add(row.Value<JObject>());
        }
    }
}
