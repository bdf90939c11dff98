/*
 * Drives the LoopListView2 of the total ranking list, with an extra loading-tip item at the end.
 * The list count is the data count plus one. The last index builds the tip, and the other indexes
 * build TotalRankItem rows. Drag callbacks move mLoadingTipStatus from None to WaitRelease to
 * WaitLoad and back to None. Dragging far enough shows the release tip, and releasing requests
 * mLoadMoreCount more items from DataSourceMgr. When loading finishes, the tip is reset and all
 * shown items are refreshed. Separately, building the tip at an index that is a multiple of ten
 * asks the view for another page.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using SuperScrollView;

//下拉刷新，上拉列表滚动
public class TotalRankPullToMore : MonoBehaviour
{
    /// <summary>
    /// Batch size for RequestLoadMoreDataList; a value of 0 or less also stops the page requests in
    /// OnGetItemByIndex.
    /// </summary>
    public int mLoadMoreCount = 20;
    LoopListView2 mLoopListView;
    /// <summary>
    /// Height of the tip while shown, and also the threshold OnDraging compares against.
    /// </summary>
    float mLoadingTipItemHeight = 100;
    LoadingTipStatus mLoadingTipStatus = LoadingTipStatus.None;
    Transform ContentObj;

    int isInitIndex = 0;
    void Start()
    {
        ContentObj = Singleton<FamilyTotalRankModel>.Instance.familyTotalRankView.totalRankPullToMore.transform.Find("Viewport/Content");
        mLoopListView = GetComponent<LoopListView2>();

        // The added one reserves the final index for the loading tip.
        mLoopListView.InitListView(Singleton<FamilyTotalRankModel>.Instance.familyTotalRankView.dataSourceMgr.TotalItemCount + 1, OnGetItemByIndex);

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

        if (index == Singleton<FamilyTotalRankModel>.Instance.familyTotalRankView.dataSourceMgr.TotalItemCount)
        {
            // Example: with 20 items the tip index is 20, which is a multiple of ten, so page
            // 20/10+1 = 3 is requested. With 25 items nothing is requested. index > 0 avoids a
            // request on an empty list.
            if (mLoadMoreCount > 0 && index > 0 && index % 10 == 0)
            {
                Singleton<FamilyTotalRankModel>.Instance.familyTotalRankView.UpdateMsgInfo(index / 10 +1);
            }
            item = listView.NewListViewItem("ItemPrefab0");
            UpdateLoadingTip(item);
            return item;
        }
	    // Before the data has arrived, or while MsgInfoList has fewer than index+1 entries, no
	    // item is built and null is returned.
	    if (!Singleton<FamilyTotalRankModel>.Instance.familyTotalRankView.IsGetData)
	    {
            return item;
	    }
        if(Singleton<FamilyTotalRankModel>.Instance.MsgInfoList.Count < index + 1)
        {
            return item;
        }

        ItemData itemData = DataSourceMgr.Get.GetItemDataByIndex(index);
        if (itemData == null)
        {
            return null;
        }
        item = listView.NewListViewItem("ItemPrefab1");
        TotalRankItem itemScript = item.GetComponent<TotalRankItem>();
        // The flag stays on a pooled item, so Init runs once per item even when the item is reused
        // for other indexes.
        if (item.IsInitHandlerCalled == false)
        {
            item.IsInitHandlerCalled = true;
            itemScript.Init();
        }
        // The last data item gets zero padding.
        if (index == DataSourceMgr.Get.TotalItemCount - 1)
        {
            item.Padding = 0;
        }

        itemScript.SetItemData(itemData, index);
        return item;
    }

    void UpdateLoadingTip(LoopListViewItem2 item)
    {
        if (item == null)
        {
            return;
        }

        ListItem0 itemScript = item.GetComponent<ListItem0>();
        if (itemScript == null)
        {
            return;
        }
        // In None the tip collapses to zero height, so it takes no space at the end of the list.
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
        if (mLoadingTipStatus != LoadingTipStatus.None && mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }
        LoopListViewItem2 loadingTipItem = mLoopListView.GetShownItemByItemIndex(DataSourceMgr.Get.TotalItemCount);
        if (loadingTipItem == null)
        {
            return;
        }
        LoopListViewItem2 lastDataItem = mLoopListView.GetShownItemByItemIndex(DataSourceMgr.Get.TotalItemCount - 1);
        if (lastDataItem == null)
        {
            return;
        }
        // Example: with a viewport size of 800, a pos of -750 gives 50, below the 100 threshold,
        // so the state stays None. A pos of -690 gives 110, so the state switches to WaitRelease.
        float pos = mLoopListView.GetItemCornerPosInViewPort(lastDataItem, ItemCornerEnum.LeftBottom).y;
        if (pos + mLoopListView.ViewPortSize >= mLoadingTipItemHeight)
        {
            // Only None moves to WaitRelease here; the else branch moves WaitRelease back to None
            // when the list is dragged back.
            if (mLoadingTipStatus != LoadingTipStatus.None)
            {
                return;
            }
            mLoadingTipStatus = LoadingTipStatus.WaitRelease;
            UpdateLoadingTip(loadingTipItem);
        }
        else
        {
            if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
            {
                return;
            }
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
        LoopListViewItem2 loadingTipItem = mLoopListView.GetShownItemByItemIndex(DataSourceMgr.Get.TotalItemCount);
        if (loadingTipItem == null)
        {
            return;
        }
        // Tells the list view the tip's size may have changed so the layout is recomputed.
        mLoopListView.OnItemSizeChanged(loadingTipItem.ItemIndex);
        if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }
        // Stays WaitLoad until loading finishes; OnDraging and OnEndDrag return early in that
        // state, so further drags do nothing.
        mLoadingTipStatus = LoadingTipStatus.WaitLoad;
        UpdateLoadingTip(loadingTipItem);
        DataSourceMgr.Get.RequestLoadMoreDataList(mLoadMoreCount, OnDataSourceLoadMoreFinished);
    }

    void OnDataSourceLoadMoreFinished()
    {
        if (mLoopListView.ShownItemCount == 0)
        {
            return;
        }
        if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
        {
            mLoadingTipStatus = LoadingTipStatus.None;
            // Sets the new count plus one for the tip, then refreshes the shown items so rows pick
            // up the new data.
            mLoopListView.SetListItemCount(DataSourceMgr.Get.TotalItemCount + 1, false);
            mLoopListView.RefreshAllShownItem();
        }
    }
}
