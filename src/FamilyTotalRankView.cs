/*
 * Drives panel 63, a scrolling total-rank list. On enable it clears the model's rows and requests
 * page 1 in "self" or "top" mode, depending on the model's IsFindSelf flag. The reply fills the
 * model and sets up the scroll data source. In top mode, the pull-to-more component can call
 * UpdateMsgInfo to append later pages. IsGetData is false while a request is pending and true once
 * a parsed reply has been merged. The find button flips the mode and rebuilds the panel so the
 * list reloads.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

public class FamilyTotalRankView : MonoBehaviour {
    GameObject ScrollView;
    public DataSourceMgr dataSourceMgr;
    public TotalRankPullToMore totalRankPullToMore;
    RectTransform Content;
    Button Return;
    Button FindBtn;
    Text FindDecs;
    public bool IsGetData;
    void Awake() {
        totalRankPullToMore = transform.Find("ScrollView_TopToBottom").GetComponent<TotalRankPullToMore>();
        dataSourceMgr = transform.Find("DataSourceMgr").GetComponent<DataSourceMgr>();
        Content = totalRankPullToMore.transform.Find("Viewport/Content").GetComponent<RectTransform>();
        Return = transform.Find("TitleBG/Return").GetComponent<Button>();
        FindBtn = transform.Find("TitleBG/FindBtn").GetComponent<Button>();
        FindDecs = FindBtn.transform.Find("Text").GetComponent<Text>();
        Return.onClick.AddListener(OnClickReturn);
        FindBtn.onClick.AddListener(OnClickFind);
        // Registering this view in the model is what lets other code reach the panel through the
        // singleton.
        Singleton<FamilyTotalRankModel>.Instance.familyTotalRankView = this;
    }
    void OnEnable() {
        GetMsgInfo();
        // The button label is chosen from the current mode each time the panel is enabled.
        if (Singleton<FamilyTotalRankModel>.Instance.IsFindSelf)
        {
            FindDecs.text = "查看总榜";
        }
        else {
            FindDecs.text = "查看自己";
        }
    }

    void OnClickReturn() {
        Singleton<PanelManager>.Instance.DeletePanel(63);
    }
    void OnClickFind() {
        // The flag is flipped before the delete and reopen, so the OnEnable that runs when the
        // panel reopens requests data for the new mode.
        Singleton<FamilyTotalRankModel>.Instance.IsFindSelf = !Singleton<FamilyTotalRankModel>.Instance.IsFindSelf;
        OnClickReturn();
        Singleton<PanelManager>.Instance.OpenPanel(63);
    }
    void GetMsgInfo(int page_no=1)
    {
        IsGetData = false;
        // Clearing the rows first keeps rows from an earlier mode or visit out of the new list,
        // because the model's merge only skips ids that are already stored.
        Singleton<FamilyTotalRankModel>.Instance.MsgInfoList.Clear();
        if (!Singleton<FamilyTotalRankModel>.Instance.IsFindSelf)
        {
            SingletonMonoBehaviour<NetManager>.Instance.getRankForAllToServer(page_no, "top", MsgInfoCallBack);
        }
        else
        {
            SingletonMonoBehaviour<NetManager>.Instance.getRankForAllToServer(page_no, "self", MsgInfoCallBack);
        }
    }
    void MsgInfoCallBack(string str) {
        DebugLogManager.DebugInfo("总排行列表数据==" + str);
        JObject jsondata = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str);
        // If ToJObject returns null, IsGetData stays false and the list is left empty.
        if (jsondata != null) {
            IsGetData = true;
            Singleton<FamilyTotalRankModel>.Instance.GetMsgDataList(jsondata["info"]["rank_list"].Value<JArray>());
            dataSourceMgr.mTotalDataCount = Singleton<FamilyTotalRankModel>.Instance.MsgInfoList.Count;
            Debug.Log("阅读列表数量=" + dataSourceMgr.mTotalDataCount);
            // The data source is set up, and pulling for more is enabled, only when at least one
            // row came back.
            if (dataSourceMgr.mTotalDataCount>0)
            {
                dataSourceMgr.Init();
                totalRankPullToMore.enabled = true;
            }
        }
    }
    public void UpdateMsgInfo(int pageno) {
        // In self mode this method does nothing, and IsGetData keeps its current value.
        if (!Singleton<FamilyTotalRankModel>.Instance.IsFindSelf)
        {
            IsGetData = false;
            SingletonMonoBehaviour<NetManager>.Instance.getRankForAllToServer(pageno, "top", UpdateMsgInfoCallBack);
        }

    }
    void UpdateMsgInfoCallBack(string str)
    {
        DebugLogManager.DebugInfo("更新消息列表数据==" + str);
        JObject jsondata = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str);
        if (jsondata != null)
        {
            // mLoadMoreCount is the raw size of the batch, counted before the merge drops repeated
            // ids, so it can be larger than the number of rows actually added.
            totalRankPullToMore.mLoadMoreCount = jsondata["info"]["rank_list"].Value<JArray>().Count;
            Singleton<FamilyTotalRankModel>.Instance.GetMsgDataList(jsondata["info"]["rank_list"].Value<JArray>());
            IsGetData = true;
        }
    }
}
