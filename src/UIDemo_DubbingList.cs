/*
 * Shows the user's dubbing records in a looping scroll list and handles tab highlighting, edit
 * mode and deleting ticked records. Opening the panel resets edit mode, clears the shared record
 * cache in UIDemo_DubbingListMode and requests page 1; replies are merged into that cache and the
 * first row is filled. A delete sends the comma-joined selected ids. On success it drops those ids
 * from the cache and refetches the current page. That reply also removes checked rows from the
 * scroll view's data source and resizes it. IsGetData is false while a request is outstanding.
 */
using System;
using UnityEngine;
using SuperScrollView;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

public class UIDemo_DubbingList : MonoBehaviour {

    public DubbingPullToMore dubbingPullToMore;

    public DataSourceMgr dataSourceMgr;
    public LoopListView2 mLoopListView;

    public bool IsGetData;

    public GameObject TabObj;


    public Button Release;
    public Button NoRelease;
    public Button Drafts;

    public Button Edit;

    public GameObject Content;

    public Text EditDesc;

    public GameObject DeleteObj;
    public Button Delete;

    public GameObject DeleteState;


    private int CurPageNo;

    private bool IsEdit = true;


	// Use this for initialization
	void Start () {
        Release.onClick.AddListener(OnClickRelease);
        NoRelease.onClick.AddListener(OnClickNoRelease);
        Drafts.onClick.AddListener(OnClickDrafts);

        Edit.onClick.AddListener(OnClickEdit);
        Delete.onClick.AddListener( OnClickDelete);
        // Start runs after the first OnEnable, so during that first OnEnable the singleton does
        // not yet point at this view.
        Singleton<UIDemo_DubbingListMode>.Instance.dubbingListView = this;
	}

    void OnEnable()
    {
        // Setting IsEdit to false before the toggle makes OnClickEdit flip it to true. That is the
        // normal, non-deleting state: flags cleared, ticks reset, delete bar hidden, each time the
        // panel opens.
        IsEdit = false;
        OnClickEdit();
        GetDubbingInfo();
        ShowTabStateUI(Release.gameObject);
    }

    /// <summary>
    /// 获得配音列表信息
    /// </summary>
    private void GetDubbingInfo(int page_no = 1)
    {
        CurPageNo = page_no;
        // The cache is emptied before page 1 is requested, so the merge in the callback starts
        // from nothing rather than adding to records from a previous visit.
        Singleton<UIDemo_DubbingListMode>.Instance.DubbingInfoList.Clear();
        IsGetData = false;
        NetManager.Instance.getRecordListToServer(page_no, DubbingInfoCallBack);
    }


    private void DubbingInfoCallBack(string str)
    {
        DebugLogManager.DebugInfo("配音列表数据==" + str);
        JObject msgJsonObj = JsonConvert.DeserializeObject<JObject>(str);
        if (msgJsonObj["errorcode"].Value<int>() == 0)
        {
            IsGetData = true;
            Singleton<UIDemo_DubbingListMode>.Instance.GetDubbingDataList(msgJsonObj["data"].Value<JArray>());
            if (msgJsonObj["data"].Value<JArray>().Count > 0)
            {
                // Only the first child of Content is activated here and given record index 0.
                Transform obj = Content.transform.GetChild(0);
                obj.gameObject.SetActive(true);
                DubbingItemInfo dubbingItemInfo = obj.GetComponent<DubbingItemInfo>();
                dubbingItemInfo.SetInfo(0);
            }

        }
    }


    /// <summary>
    /// Refetches a page without clearing the cache; the merge compares by content, so records
    /// already held are not added twice.
    /// </summary>
    public void UpdateDubbingInfo( int pageno )
    {
        CurPageNo = pageno;
        IsGetData = false;
        NetManager.Instance.getRecordListToServer(pageno, UpdateDubbingInfoCallBack);
    }


    private void UpdateDubbingInfoCallBack(string str)
    {
        DebugLogManager.DebugInfo("更新列表数据==" + str);
        JObject msgJsonObj = JsonConvert.DeserializeObject<JObject>(str);
        if (msgJsonObj["errorcode"].Value<int>() == 0)
        {
            Debug.Log("更新的数量===" + msgJsonObj["data"].Value<JArray>().Count);
            // The size of this page's reply is stored on dubbingPullToMore as mLoadMoreCount; an
            // empty reply sets it to 0.
            dubbingPullToMore.mLoadMoreCount = msgJsonObj["data"].Value<JArray>().Count;
            Singleton<UIDemo_DubbingListMode>.Instance.GetDubbingDataList(msgJsonObj["data"].Value<JArray>());
            IsGetData = true;
            // Runs after every successful refetch; it changes nothing unless the data source
            // reports that it removed checked items.
            DeleteInfo();
        }
    }

    public void DeleteInfo()
    {
        bool isSuccess = DataSourceMgr.Get.DeleteAllCheckedItem();
        if (isSuccess == false)
        {
            return;
        }
        // The list is sized one above the data source's item count, e.g. 5 remaining records set 6
        // list items.
        mLoopListView.SetListItemCount(DataSourceMgr.Get.TotalItemCount + 1, false);
        mLoopListView.RefreshAllShownItem();
    }

    /// <summary>
    /// Only the child that is obj shows its State child; if obj is not under TabObj, all are
    /// hidden. Every child needs a State child, or Find returns null and the SetActive line throws.
    /// </summary>
    void ShowTabStateUI(GameObject obj)
    {
        for (int i = 0, length = TabObj.transform.childCount; i < length; i++)
        {
            GameObject child = TabObj.transform.GetChild(i).gameObject;
            if (child == obj)
            {
                child.transform.Find("State").gameObject.SetActive(true);
            }
            else
            {
                child.transform.Find("State").gameObject.SetActive(false);
            }
        }
    }

    void OnClickRelease()
    {
        ShowTabStateUI(Release.gameObject);
    }

    void OnClickNoRelease()
    {

    }

    void OnClickDrafts()
    {

    }


    void OnClickEdit()
    {
        // IsEdit true is the normal view with the button reading 编辑; false is delete mode with the
        // delete bar shown and the button reading 完成.
        IsEdit = !IsEdit;
        if (IsEdit)
        {
            Singleton<UIDemo_DubbingListMode>.Instance.IsDeleting = false;
            // Leaving delete mode drops any pending selection so a later delete cannot send stale
            // ids or drop the unticked rows from the list.
            Singleton<UIDemo_DubbingListMode>.Instance.DeleteDubbingId.Clear();
            // Unticks every data-source item so the checked state of the rows matches the emptied
            // id list.
            for (int i = 0; i < DataSourceMgr.Get.TotalItemCount; i++)
            {
                DataSourceMgr.Get.GetItemDataByIndex(i).mChecked = false;
            }
            DeleteObj.SetActive(false);
            EditDesc.text = "编辑";
        }
        else
        {
            Singleton<UIDemo_DubbingListMode>.Instance.IsDeleting = true;
            DeleteObj.SetActive(true);
            // DeleteState starts shown in delete mode; GetDeleteState hides it once at least one
            // id is selected.
            DeleteState.SetActive(true);
            EditDesc.text = "完成";
        }
        EditContent(IsEdit);
    }

    void OnClickDelete()
    {
        Debug.Log("删除数据ID=" + Singleton<UIDemo_DubbingListMode>.Instance.GetDeleteDubbingId());
        // The ids go as one comma-joined string, e.g. a, b and c become "a,b,c"; with none
        // selected the string is empty.
        NetManager.Instance.getDeteleRecordToServer(Singleton<UIDemo_DubbingListMode>.Instance.GetDeleteDubbingId(), DeleteCallBack);
    }

    void DeleteCallBack(string str)
    {
        JObject msgJsonObj = JsonConvert.DeserializeObject<JObject>(str);
        if (msgJsonObj["errorcode"].Value<int>() == 0)
        {
            Debug.Log("删除成功");
            // Cache entries are removed only after the server reports errorcode 0, so a failed
            // delete leaves both the cache and the selection as they were.
            for (int i = 0; i < Singleton<UIDemo_DubbingListMode>.Instance.DeleteDubbingId.Count; i++)
            {
                Singleton<UIDemo_DubbingListMode>.Instance.DeleteCacheData(Singleton<UIDemo_DubbingListMode>.Instance.DeleteDubbingId[i]);
            }
            Singleton<UIDemo_DubbingListMode>.Instance.DeleteDubbingId.Clear();
            // With the selection now empty this shows DeleteState again; the page refetch then
            // removes the checked rows from the scroll list.
            GetDeleteState();
            UpdateDubbingInfo(CurPageNo);
        }
    }

    public void GetDeleteState()
    {
        // DeleteState is visible exactly when no id is selected.
        if (Singleton<UIDemo_DubbingListMode>.Instance.DeleteDubbingId.Count > 0)
        {
            DeleteState.SetActive(false);
        }
        else
        {
            DeleteState.SetActive(true);
        }
    }


    void EditContent( bool isEdit )
    {
        for (int i = 0, length = Content.transform.childCount; i < length; i++)
        {
            Transform obj = Content.transform.GetChild(i);
            DubbingItemInfo dubbingItemInfo = obj.GetComponent<DubbingItemInfo>();
            // Children without a DubbingItemInfo component are skipped.
            if (dubbingItemInfo != null)
            {
                dubbingItemInfo.SetEdit(isEdit);
            }
        }
    }

}
