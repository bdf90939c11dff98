/*
 * Runs a SuperScrollView list of purchase records whose extra last slot is a loading-tip row
 * styled by mLoadingTipStatus. Dragging sets WaitRelease once the last data row is pulled far
 * enough. Releasing turns that into WaitLoad and asks DataSourceMgr for more rows, and the finish
 * callback returns the status to None and resizes the list. Building the tip row at a data count
 * that is a multiple of ten also requests the next page from the view.
 */
using UnityEngine;
using SuperScrollView;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// 创建时间：2020-06-08
/// 描述： 家庭币领取记录
/// </summary>
public class BuyRecordPullToMore : MonoBehaviour
{
    private LoopListView2 mLoopListView;
    /// <summary>
    /// Height of the tip row while it is visible; it is also the pull distance that arms a release.
    /// </summary>
    private float mLoadingTipItemHeight = 100f;
    /// <summary>
    /// None hides the tip row at zero height; WaitRelease and WaitLoad show it.
    /// </summary>
    private LoadingTipStatus mLoadingTipStatus = LoadingTipStatus.None;
    /// <summary>
    /// Number of items asked for on each release; when it is zero or less, the page request in
    /// OnGetItemByIndex is skipped.
    /// </summary>
    public int mLoadMoreCount = 20;

    private Transform ContentObj;
    private int isInitIndex;


    void Start()
    {
        // Needs the model's familyBuyRecordView to be assigned before Start runs.
        ContentObj = Singleton<FamilyBuyRecordModel>.Instance.familyBuyRecordView.buyRecordPullToMore.transform.Find("Viewport/Content");
        mLoopListView = GetComponent<LoopListView2>();
        // The +1 slot is the loading-tip row that follows the data rows.
        mLoopListView.InitListView(Singleton<FamilyBuyRecordModel>.Instance.familyBuyRecordView.dataSourceMgr.TotalItemCount + 1, OnGetItemByIndex);
        mLoopListView.mOnBeginDragAction = OnBeginDrag;
        mLoopListView.mOnDragingAction = OnDraging;
        mLoopListView.mOnEndDragAction = OnEndDrag;
        isInitIndex = 0;
    }

    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        if (index < 0)
        {
            return null;
        }
        LoopListViewItem2 item = null;
        if (index == Singleton<FamilyBuyRecordModel>.Instance.familyBuyRecordView.dataSourceMgr.TotalItemCount)
        {
            if (mLoadMoreCount > 0)
            {
                if (index > 0)
                {
                    //item数为10的整数倍就请求下一页
                    if (index % 10 == 0)
                    {
                        // Example: with 20 rows the tip row is index 20, and 20 % 10 is 0, so page
                        // 3 is requested; at 25 rows nothing is requested.
                        Singleton<FamilyBuyRecordModel>.Instance.familyBuyRecordView.UpdateMsgInfo((index / 10) + 1);
                    }
                }
            }
            //loadingItem/加载框item
            item = listView.NewListViewItem("ItemPrefab0");
            UpdateLoadingTip(item);
            return item;
        }
        ItemData itemData;
        //获取服务器数据是否成功，还要判断数据个数是不是少于index+1
        if (Singleton<FamilyBuyRecordModel>.Instance.familyBuyRecordView.IsGetData)
        {

            // While data is not loaded, or the model list has fewer than index + 1 entries, no row
            // is returned.
            if(Singleton<FamilyBuyRecordModel>.Instance.MsgInfoList.Count< index+1)
            {
                return item;
            }
            //数据item
            itemData = DataSourceMgr.Get.GetItemDataByIndex(index);
            if (itemData == null)
            {
                return null;
            }
            item = listView.NewListViewItem("ItemPrefab1");
            var itemScript = item.GetComponent<BuyRecordItem>();
            // A reused item keeps IsInitHandlerCalled, so Init runs once per item instance.
            if (item.IsInitHandlerCalled == false)
            {
                item.IsInitHandlerCalled = true;
                itemScript.Init();
            }
            //最后一个padding为0
            if (index == DataSourceMgr.Get.TotalItemCount - 1)
            {
                // Removes the gap below the last data row.
                item.Padding = 0;
            }
            itemScript.SetItemData(itemData, index);
            return item;
        }
        return item;
    }

    void UpdateLoadingTip(LoopListViewItem2 item)
    {
        if (item == null)
        {
            return;
        }
        var itemScript = item.GetComponent<ListItem0>();
        if (itemScript == null)
        {
            return;
        }
        if (mLoadingTipStatus == LoadingTipStatus.None)
        {
            itemScript.mRoot.SetActive(false);
            item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
        }
        else if (mLoadingTipStatus == LoadingTipStatus.WaitRelease)
        {
            itemScript.mRoot.SetActive(true);
            itemScript.mText.text = "Release to Load More";
            itemScript.mArrow.SetActive(true);
            itemScript.mWaitingIcon.SetActive(false);
            item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
        }
        else if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
        {
            itemScript.mRoot.SetActive(true);
            itemScript.mArrow.SetActive(false);
            itemScript.mWaitingIcon.SetActive(true);
            itemScript.mText.text = "Loading ...";
            item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
        }
    }

    void OnBeginDrag()
    {

    }
    void OnDraging()
    {
        if (mLoopListView.ShownItemCount == 0)
        {
            return;
        }
        // Drag changes are ignored while a load is pending in WaitLoad.
        if (mLoadingTipStatus != LoadingTipStatus.None && mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }
        // Both the tip row and the last data row must be on screen to measure the pull.
        LoopListViewItem2 loadingTipItem = mLoopListView.GetShownItemByItemIndex(DataSourceMgr.Get.TotalItemCount);
        if (loadingTipItem == null)
        {
            return;
        }
        //最后一个item
        LoopListViewItem2 lastDataItem = mLoopListView.GetShownItemByItemIndex(DataSourceMgr.Get.TotalItemCount - 1);
        if (lastDataItem == null)
        {
            return;
        }
        // pos is the last data row's bottom-left y in the viewport. With an 800 viewport,
        // WaitRelease is set once pos reaches -700.
        float pos = mLoopListView.GetItemCornerPosInViewPort(lastDataItem, ItemCornerEnum.LeftBottom).y;
        //顶部到最后一个item距离>100
        if (pos + mLoopListView.ViewPortSize >= mLoadingTipItemHeight)
        {
            if (mLoadingTipStatus != LoadingTipStatus.None)
            {
                return;
            }
            mLoadingTipStatus = LoadingTipStatus.WaitRelease;
            UpdateLoadingTip(loadingTipItem);
        }
        else
        {
            //没有拉到那么长
            if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
            {
                return;
            }
            // Example: with an 800 viewport and pos at -750 the sum is 50, which is below 100, so
            // an armed pull is cancelled.
            mLoadingTipStatus = LoadingTipStatus.None;
            UpdateLoadingTip(loadingTipItem);
        }
    }
    void OnEndDrag()
    {
        if (mLoopListView.ShownItemCount == 0)
        {
            return;
        }
        if (mLoadingTipStatus != LoadingTipStatus.None && mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }
        LoopListViewItem2 item = mLoopListView.GetShownItemByItemIndex(DataSourceMgr.Get.TotalItemCount);
        if (item == null)
        {
            return;
        }
        //设置item大小改变
        mLoopListView.OnItemSizeChanged(item.ItemIndex);
        if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }
        // The status moves to WaitLoad before the request, so further drags and a second release
        // are ignored until the request finishes.
        mLoadingTipStatus = LoadingTipStatus.WaitLoad;
        UpdateLoadingTip(item);
        DataSourceMgr.Get.RequestLoadMoreDataList(mLoadMoreCount, OnDataSourceLoadMoreFinished);
    }

    void OnDataSourceLoadMoreFinished()
    {
        if (mLoopListView.ShownItemCount == 0)
        {
            return;
        }
        // Ignores a finish that arrives when no load is pending.
        if (mLoadingTipStatus != LoadingTipStatus.WaitLoad)
        {
            return;
        }
        mLoadingTipStatus = LoadingTipStatus.None;
        //设置item个数
        mLoopListView.SetListItemCount(DataSourceMgr.Get.TotalItemCount + 1, false);
        mLoopListView.RefreshAllShownItem();
    }
}
