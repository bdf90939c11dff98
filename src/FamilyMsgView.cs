/*
 * Fetches parent messages from the server and feeds them to a pulled-down scroll list. Each
 * showing clears the shared model and requests the newest page. The first reply fills the list,
 * and only if it holds rows does it initialise the data source and enable pull-to-load. Pulling
 * then calls UpdateMsgInfo with an older message's id, and that reply sets how many rows the
 * puller may load and appends them. Both replies go through AddRows, which skips ids already
 * stored.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 家长消息（面板7）：取最新消息，上拉时取最后一条之前的消息
/// </summary>
public class FamilyMsgView : MonoBehaviour
{
    public DataSourceMgr dataSourceMgr;
    public bool IsGetData;
    private MsgPullToMore msgPullToMore;
    private Button Return;
    /// <summary>
    /// Cleared on each showing, so ids asked during an earlier visit may be requested again.
    /// </summary>
    private HashSet<string> RequestedIds = new HashSet<string>();   //已请求过的notify_id

    private void Awake()
    {
        msgPullToMore = transform.Find("ScrollView_TopToBottom").GetComponent<MsgPullToMore>();
        // The list is set up only once the first messages have arrived (see MsgInfoCallBack).
        msgPullToMore.enabled = false;
        dataSourceMgr = transform.Find("DataSourceMgr").GetComponent<DataSourceMgr>();
        Return = transform.Find("TitleBG/Return").GetComponent<Button>();
        Return.onClick.AddListener(OnClickReturn);
    }

    /// <summary>
    /// 每次显示清空列表，重新取最新的消息（notify_id为-1）
    /// </summary>
    private void OnEnable()
    {
        IsGetData = false;
        RequestedIds.Clear();
        Singleton<FamilyMsgModel>.Instance.MsgInfoList.Clear();
        Singleton<FamilyMsgModel>.Instance.LastMsgItem = null;
        SingletonMonoBehaviour<NetManager>.Instance.GeMsgToServer(MsgInfoCallBack);
    }

    private void OnClickReturn()
    {
        Singleton<PanelManager>.Instance.DeletePanel(7);
    }

    /// <summary>
    /// 最新消息：info为消息的数组；有消息时才建立列表、开启上拉加载
    /// </summary>
    private void MsgInfoCallBack(string str)
    {
        JObject jsondata = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str);
        if (jsondata != null)
        {
            IsGetData = true;
            AddRows(jsondata["info"].Value<JArray>());
            // The count is taken after AddRows, so duplicate ids dropped there are not counted.
            dataSourceMgr.mTotalDataCount = Singleton<FamilyMsgModel>.Instance.MsgInfoList.Count;
            if (dataSourceMgr.mTotalDataCount > 0)
            {
                dataSourceMgr.Init();
                msgPullToMore.enabled = true;
            }
        }
    }

    /// <summary>
    /// 取notifyId这条之前的消息；同一条只请求一次（列表底部提示条会被多次创建）
    /// </summary>
    public void UpdateMsgInfo(string notifyId)
    {
        // HashSet.Add returns false for an id already present, so a repeated call sends nothing.
        if (!RequestedIds.Add(notifyId))
        {
            return;
        }
        SingletonMonoBehaviour<NetManager>.Instance.GeMsgToServer(UpdateMsgInfoCallBack, notifyId);
    }

    /// <summary>
    /// 更早的消息：上拉加载的条数为这次返回的条数（为0时不再加载）
    /// </summary>
    private void UpdateMsgInfoCallBack(string str)
    {
        JObject jsondata = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str);
        if (jsondata != null)
        {
            JArray rows = jsondata["info"].Value<JArray>();
            // Set from the raw reply size before AddRows, so rows later skipped as duplicates
            // still count here.
            msgPullToMore.mLoadMoreCount = rows.Count;
            AddRows(rows);
        }
    }

    /// <summary>
    /// 追加消息，notify_id已在列表里的跳过
    /// </summary>
    private void AddRows(JArray rows)
    {
        List<JObject> list = Singleton<FamilyMsgModel>.Instance.MsgInfoList;
        foreach (JToken row in rows)
        {
            string id = row["notify_id"].Value<string>();
            // This is a linear scan for each row, and ids are compared as strings. A second row
            // with the same id in one batch is skipped because the first was already added.
            if (!list.Exists(m => m["notify_id"].Value<string>() == id))
            {
                list.Add(row.Value<JObject>());
            }
        }
    }
}
