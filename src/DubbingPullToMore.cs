/*
 * Feeds a LoopListView2 with one row per loaded dubbing item plus a trailing loading-tip row, and
 * handles pull-up-to-load-more. Rows and page requests go to DubbingListView when the parent has
 * one, otherwise to UIDemo_DubbingList. Dragging past the end moves the tip from None to
 * WaitRelease. Releasing moves it to WaitLoad and asks DataSourceMgr for mLoadMoreCount more
 * items, and when that finishes the list is resized to the new total plus one and redrawn. Pages
 * of ten are also requested when the tip row at a multiple of ten is built.
 */
using System;
using SuperScrollView;
using UnityEngine;
using UnityEngine.EventSystems;

public class DubbingPullToMore : MonoBehaviour
{
    LoopListView2 mLoopListView;
    LoadingTipStatus mLoadingTipStatus;
    UIDemo_DubbingList dubbingListView;
    DubbingListView bookListView;
    /// <summary>
    /// This is the tip's height while it shows, and also the pull distance needed to arm
    /// WaitRelease.
    /// </summary>
    float mLoadingTipItemHeight = 100f;
    /// <summary>
    /// Size of the last page fetched, set by DubbingListView; 0 blocks further page requests from
    /// the tip row.
    /// </summary>
    public int mLoadMoreCount = 20;

    void Start()
    {
        dubbingListView = transform.parent.GetComponent<UIDemo_DubbingList>();
        bookListView = transform.parent.GetComponent<DubbingListView>();
        mLoopListView = GetComponent<LoopListView2>();
        // The extra slot is the loading tip, which always sits at index TotalItemCount.
        mLoopListView.InitListView(DataSourceMgr.Get.TotalItemCount + 1, OnGetItemByIndex, null);
        mLoopListView.mOnBeginDragAction = OnBeginDrag;
        mLoopListView.mOnDragingAction = OnDraging;
        mLoopListView.mOnEndDragAction = OnEndDrag;
    }

    /// <summary>
    /// 滑动
    /// </summary>
    /// <param name="listView"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        if (index < 0)
        {
            return null;
        }

        LoopListViewItem2 item = null;
        //异步加载数据
        if (index == DataSourceMgr.Get.TotalItemCount)
        {
            // A request fires only when the tip sits at a nonzero multiple of 10, e.g. with 20
            // items the tip at index 20 asks for page 3, while with 15 items nothing is sent.
            if (mLoadMoreCount > 0 && index > 0 && index % 10 == 0)
            {
                if (bookListView != null)
                {
                    bookListView.UpdateDubbingInfo(index / 10 + 1);
                }
                else
                {
                    dubbingListView.UpdateDubbingInfo(index / 10 + 1);
                }
            }
            item = listView.NewListViewItem("ItemPrefab0");
            UpdateLoadingTip(item);
            return item;
        }

        // While a page request is pending, data rows come back null.
        if (bookListView != null ? !bookListView.IsGetData : !dubbingListView.IsGetData)
        {
            return item;
        }

        //数据未加载完成
        if ((bookListView != null ? DubbingListModel.Instance.DubbingInfoList.Count : UIDemo_DubbingListMode.Instance.DubbingInfoList.Count) < index + 1)
        {
            return item;
        }

        ItemData curData = DataSourceMgr.Get.GetItemDataByIndex(index);

        if (curData == null)
        {
            return null;
        }
        item = listView.NewListViewItem("ItemPrefab1");
        // DubbingListView rows use DubbingListItem and skip the init and padding steps below.
        if (bookListView != null)
        {
            item.GetComponent<DubbingListItem>().SetItemData(curData, index);
            return item;
        }
        var itemscript = item.GetComponent<DubbingItemInfo>();
        // Pooled items keep IsInitHandlerCalled, so Init runs once per item even when it is reused
        // for other indexes.
        if (!item.IsInitHandlerCalled)
        {
            item.IsInitHandlerCalled = true;
            itemscript.Init();
        }
        //最后一条数据+底Padding
        if (index == (DataSourceMgr.Get.TotalItemCount - 1))
        {
            item.Padding = 0;
        }
        itemscript.SetItemData(curData, index);
        return item;
    }

    /// <summary>
    /// 资源加载Tip
    /// </summary>
    /// <param name="item"></param>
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
        // None collapses the tip to height 0 so it takes no space; the other two states show it at
        // mLoadingTipItemHeight.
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
        // During WaitLoad, dragging leaves the state alone until the load finishes.
        if (mLoadingTipStatus != LoadingTipStatus.None && mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }
        LoopListViewItem2 tipItem = mLoopListView.GetShownItemByItemIndex(DataSourceMgr.Get.TotalItemCount);
        if (tipItem == null)
        {
            return;
        }
        LoopListViewItem2 lastItem = mLoopListView.GetShownItemByItemIndex(DataSourceMgr.Get.TotalItemCount - 1);
        if (lastItem == null)
        {
            return;
        }
        float posY = mLoopListView.GetItemCornerPosInViewPort(lastItem, ItemCornerEnum.LeftBottom).y;
        // The check is posY + viewport size >= 100. For example, with a 600 viewport, a posY of
        // -500 or higher arms WaitRelease, and anything lower falls to the else branch.
        if (posY + mLoopListView.ViewPortSize >= mLoadingTipItemHeight)
        {
            if (mLoadingTipStatus != LoadingTipStatus.None)
            {
                return;
            }
            mLoadingTipStatus = LoadingTipStatus.WaitRelease;
            UpdateLoadingTip(tipItem);
        }
        else
        {
            // Dragging back below the threshold disarms only WaitRelease; None stays None.
            if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
            {
                return;
            }
            mLoadingTipStatus = LoadingTipStatus.None;
            UpdateLoadingTip(tipItem);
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
        LoopListViewItem2 tipItem = mLoopListView.GetShownItemByItemIndex(DataSourceMgr.Get.TotalItemCount);
        if (tipItem == null)
        {
            return;
        }
        //这条的原因是如果一开始tip项显示出来一部分(表示总数是少于ViewPortSize，不需要加载更多）
        //但是加载更多数据后，总数大于了ViewPortSize,这时需要Resize这个tip项的size为0，也就是要隐藏
        //因为ListView默认只设置Shown Item项的size,只有Reset时才会对所有Item项设置size
        mLoopListView.OnItemSizeChanged(tipItem.ItemIndex);
        // Only an armed tip starts a load; any other release just resizes the tip.
        if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }
        mLoadingTipStatus = LoadingTipStatus.WaitLoad;
        // The loading state is shown before the request, and OnDataSourceLoadMoreFinished turns it
        // back to None.
        UpdateLoadingTip(tipItem);
        DataSourceMgr.Get.RequestLoadMoreDataList(mLoadMoreCount, OnDataSourceLoadMoreFinished);
    }

    void OnDataSourceLoadMoreFinished()
    {
        if (mLoopListView.ShownItemCount == 0)
        {
            return;
        }
        // Only WaitLoad is cleared here. The list grows to the new total plus the tip slot, and
        // the shown rows are redrawn.
        if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
        {
            mLoadingTipStatus = LoadingTipStatus.None;
            mLoopListView.SetListItemCount(DataSourceMgr.Get.TotalItemCount + 1, false);
            mLoopListView.RefreshAllShownItem();
        }
    }
}
