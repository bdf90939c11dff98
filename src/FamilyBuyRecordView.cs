/*
 * Paged account-detail list. Showing the panel clears the shared rows and requests page 1. The
 * first reply builds the scroll list and turns on pull-to-load only if rows came back. Later
 * pages, asked for through UpdateMsgInfo, append rows and set how many the pull handler loaded.
 * LastPage keeps any page at or below the highest one already requested from being fetched again.
 */
using Newtonsoft.Json.Linq;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 鹿币记录（面板32）：按页取账户明细，上拉加载下一页
/// </summary>
public class FamilyBuyRecordView : MonoBehaviour
{
    public BuyRecordPullToMore buyRecordPullToMore;
    public DataSourceMgr dataSourceMgr;
    public bool IsGetData;
    private Button Return;
    private int LastPage;   //已请求的最大页码

    private void Awake()
    {
        buyRecordPullToMore = transform.Find("ScrollView_TopToBottom").GetComponent<BuyRecordPullToMore>();
        // The list is set up only once the first page has arrived (see MsgInfoCallBack).
        buyRecordPullToMore.enabled = false;
        dataSourceMgr = transform.Find("DataSourceMgr").GetComponent<DataSourceMgr>();
        Return = transform.Find("TitleBG/Return").GetComponent<Button>();
        Return.onClick.AddListener(OnClickReturn);
        // Registered on the model in Awake, so other code can reach this view through
        // FamilyBuyRecordModel once the panel has been created.
        Singleton<FamilyBuyRecordModel>.Instance.familyBuyRecordView = this;
    }

    /// <summary>
    /// 每次显示清空列表，重新取第1页
    /// </summary>
    private void OnEnable()
    {
        IsGetData = false;
        // Page 1 is requested just below, so it already counts as requested.
        LastPage = 1;
        Singleton<FamilyBuyRecordModel>.Instance.MsgInfoList.Clear();
        SingletonMonoBehaviour<NetManager>.Instance.getAccountDetailToServer(1, MsgInfoCallBack);
    }

    private void OnClickReturn()
    {
        Singleton<PanelManager>.Instance.DeletePanel((int)Panel.FamilyBuyRecordView);
    }

    /// <summary>
    /// 第1页：info为明细行的数组（time、good_amount、good_name、balance）；有数据时才建立列表、开启上拉加载
    /// </summary>
    private void MsgInfoCallBack(string str)
    {
        JObject jsondata = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str);
        if (jsondata != null)
        {
            IsGetData = true;
            AddRows(jsondata["info"].Value<JArray>());
            // After page 1 is added, the model's row count covers every row, since OnEnable
            // cleared the list.
            dataSourceMgr.mTotalDataCount = Singleton<FamilyBuyRecordModel>.Instance.MsgInfoList.Count;
            if (dataSourceMgr.mTotalDataCount > 0)
            {
                dataSourceMgr.Init();
                buyRecordPullToMore.enabled = true;
            }
        }
    }

    /// <summary>
    /// 取第page页；同一页只请求一次（列表底部提示条会被多次创建）
    /// </summary>
    public void UpdateMsgInfo(int page)
    {
        // Example: with LastPage at 2, a request for page 2 returns at once, while page 3 sets
        // LastPage to 3 and sends a request.
        if (page <= LastPage)
        {
            return;
        }
        LastPage = page;
        SingletonMonoBehaviour<NetManager>.Instance.getAccountDetailToServer(page, UpdateMsgInfoCallBack);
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
            // A page with no rows sets this to 0.
            buyRecordPullToMore.mLoadMoreCount = rows.Count;
            AddRows(rows);
        }
    }

    private void AddRows(JArray rows)
    {
        foreach (JToken row in rows)
        {
            Singleton<FamilyBuyRecordModel>.Instance.MsgInfoList.Add(row.Value<JObject>());
        }
    }
}
