/*
 * Drives the dubbing list panel. Each time the panel is enabled it clears the shared list in
 * DubbingListModel and requests page 1. A reply that parses fills the model, sizes DataSourceMgr
 * and enables DubbingPullToMore. DubbingPullToMore then calls UpdateDubbingInfo for later pages,
 * whose rows are appended to the same list, and IsGetData stays false while a request is pending.
 * A delete prompt keeps a callback until Yes or No is pressed, and DeleteInfo shrinks the scroll
 * view after checked items are removed.
 */
using SuperScrollView;
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 配音列表界面
/// </summary>
public class DubbingListView : MonoBehaviour
{
    /// <summary>
    /// 返回按钮
    /// </summary>
    Button Return;

    DubbingPullToMore dubbingPullToMore;
    public DataSourceMgr dataSourceMgr;

    /// <summary>
    /// 是否可以获取数据
    /// </summary>
    public bool IsGetData = false;
    /// <summary>
    /// 配音总数
    /// </summary>
    Text DubbingTotal;
    /// <summary>
    /// 删除提示
    /// </summary>
    GameObject DeletePromptObj;
    /// <summary>
    /// 否按钮
    /// </summary>
    Button No;
    /// <summary>
    /// 是按钮
    /// </summary>
    Button Yes;
    /// <summary>
    /// 删除id
    /// </summary>
    int DeleteId;

    /// <summary>
    /// 删除回调
    /// </summary>
    Action DeleteCallBack;

    /// <summary>
    /// 滑动视图
    /// </summary>
    LoopListView2 mLoopListView;

    void Awake()
	{
        Return = transform.Find("TitleBG/Return").GetComponent<Button>();
        DubbingTotal = transform.Find("TitleBG/Desc").GetComponent<Text>();
        dataSourceMgr = transform.Find("DataSourceMgr").GetComponent<DataSourceMgr>();
        dubbingPullToMore = transform.Find("ScrollView_TopToBottom").GetComponent<DubbingPullToMore>();
        DeletePromptObj = transform.FindChild("DeletePrompt").gameObject;
        No = DeletePromptObj.transform.FindChild("No").GetComponent<Button>();
        Yes = DeletePromptObj.transform.FindChild("Yes").GetComponent<Button>();
        mLoopListView = transform.Find("ScrollView_TopToBottom").GetComponent<LoopListView2>();
        //添加点击事件
        Return.onClick.AddListener(OnClickReturn);
        No.onClick.AddListener(OnClickNo);
        Yes.onClick.AddListener(OnClickYes);
        // The model's dubbingListView field points to whichever view woke last.
        DubbingListModel.Instance.dubbingListView = this;
    }

    /// <summary>
    /// 点击返回
    /// </summary>
    void OnClickReturn()
    {
        PanelManager.Instance.DeletePanel(UIPanelType.DubbingListPanel);
    }

    /// <summary>
    /// 打开删除提示
    /// </summary>
    public void OpenDeletePrompt(int id, Action deleteCallBack = null)
    {
        DeleteId = id;
        // Yes later runs this callback; with a null callback, Yes only hides the prompt.
        DeleteCallBack = deleteCallBack;
        DeletePromptObj.SetActive(true);
    }

    /// <summary>
    /// 点击否
    /// </summary>
    void OnClickNo()
    {
        DeletePromptObj.SetActive(false);
    }

    /// <summary>
    /// 点击是
    /// </summary>
    void OnClickYes()
    {
        if (DeleteCallBack != null)
        {
            DeleteCallBack();
        }
        DeletePromptObj.SetActive(false);
    }

    #region 获取配音列表数据

    /// <summary>
    /// 打开窗体时调用
    /// </summary>
    void OnEnable()
    {
        // Every enable starts again from page 1, dropping rows loaded earlier.
        GetDubbingInfo(1);
    }

    /// <summary>
    /// 获取配音列表信息
    /// </summary>
    void GetDubbingInfo(int page_no = 1)
    {
        // The list is cleared before the request so that the reply's rows are not appended after
        // stale ones. Setting IsGetData false makes DubbingPullToMore return no data rows until
        // the reply arrives.
        DubbingListModel.Instance.DubbingInfoList.Clear();
        IsGetData = false;
        NetManager.Instance.getDubbingListToServer(page_no, DubbingInfoCallBack);
    }

    /// <summary>
    /// 配音列表信息回调
    /// </summary>
    /// <param name="str"></param>
    void DubbingInfoCallBack(string str)
    {
        DebugLogManager.DebugInfo("配音列表数据==" + str);
        var data = MethodManager.Instance.ToJObject(str);
        // A reply that ToJObject does not turn into an object leaves IsGetData false and the
        // pull-to-more script as it was.
        if (data != null)
        {
            IsGetData = true;
            DubbingTotal.text = "共有" + data["total"].Value<string>() + "个配音作品";
            DubbingListModel.Instance.GetDubbingDataList(data["info"].Value<JArray>());
            // The count comes from the model list just filled, so it matches the rows in this
            // reply.
            dataSourceMgr.mTotalDataCount = DubbingListModel.Instance.DubbingInfoList.Count;
            Debug.Log("配音列表数量="+ dataSourceMgr.mTotalDataCount);
            dataSourceMgr.Init();
            dubbingPullToMore.enabled = true;
        }
    }

    #endregion

    #region 加载下一页数据

    /// <summary>
    /// Called by DubbingPullToMore with the tip row's index / 10 + 1, e.g. page 3 when the tip sits
    /// at index 20. IsGetData false hides data rows until the reply arrives.
    /// </summary>
    public void UpdateDubbingInfo(int pageno)
    {
        IsGetData = false;
        NetManager.Instance.getDubbingListToServer(pageno, UpdateDubbingInfoCallBack);
    }

    /// <summary>
    /// 更新帮助列表回调
    /// </summary>
    /// <param name="str"></param>
    void UpdateDubbingInfoCallBack(string str)
    {
        DebugLogManager.DebugInfo("更新帮助列表数据==" + str);
        var data = MethodManager.Instance.ToJObject(str);
        if (data != null)
        {
            // Unlike the first page, the list is not cleared here, so the new rows are appended.
            DubbingTotal.text = "共有" + data["total"].Value<string>() + "个配音作品";
            Debug.Log("更新的数量==="+ data["info"].Value<JArray>().Count);
            // A page with 0 rows sets this to 0, which stops DubbingPullToMore from asking for
            // further pages.
            dubbingPullToMore.mLoadMoreCount = data["info"].Value<JArray>().Count;
            DubbingListModel.Instance.GetDubbingDataList(data["info"].Value<JArray>());
            IsGetData = true;
        }
    }

    #endregion

    #region 删除数据

    public void DeleteInfo()
    {
        // A false result leaves the scroll view as it is.
        bool ret = DataSourceMgr.Get.DeleteAllCheckedItem();
        if (ret == false)
        {
            return;
        }
        // Shrinks the list to the remaining count plus the loading tip's slot without resetting the
        // scroll position, then redraws the visible rows.
        mLoopListView.SetListItemCount(DataSourceMgr.Get.TotalItemCount + 1, false);
        mLoopListView.RefreshAllShownItem();
    }

    #endregion
}
