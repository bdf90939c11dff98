/*
 * Drives a pull-up-to-load-more list of achievement rows. Start sizes the LoopListView2 to the
 * data count plus one, so the last index is a loading-tip row and not data. The drag callbacks
 * move the tip through None, WaitRelease and WaitLoad, based on how far the last data row has been
 * pulled up. Releasing in WaitRelease requests mLoadMoreCount more items. When that request
 * finishes, the list count grows, the state returns to None and the visible rows are rebuilt
 * through OnGetItemByIndex.
 */
using UnityEngine;
using SuperScrollView;

public class AchievementPullToMore : MonoBehaviour
{

    LoopListView2 mLoopListView = null;
    /// <summary>
    /// Number of items asked for per load; it also enables the UpdateMsgInfo call in
    /// OnGetItemByIndex when above zero.
    /// </summary>
    public int mLoadMoreCount = 20;
    /// <summary>
    /// Shared by the drag handlers, the load callback and UpdateLoadingTip; WaitLoad blocks new
    /// drags from changing it until the load finishes.
    /// </summary>
    LoadingTipStatus mLoadingTipStatus = LoadingTipStatus.None;
    /// <summary>
    /// Height the tip row gets when shown, and the pull distance that arms WaitRelease in
    /// OnDraging.
    /// </summary>
    float mLoadingTipItemHeight = 100.0f;//绘本加载文字高度

    private EnglishAchievementView englishAchievementView;
    private Transform ContentObj;    

    void Start()
    {
        //获得 词汇记录界面
        englishAchievementView = transform.parent.GetComponent<EnglishAchievementView>();
        //获得 词汇记录界面的子物体
        ContentObj = englishAchievementView.transform.Find("Viewport/Content");
        //初始化列表
        mLoopListView = GetComponent<LoopListView2>();
        // The extra count of one reserves the final index for the loading tip, which
        // OnGetItemByIndex builds from ItemPrefab0.
        mLoopListView.InitListView(englishAchievementView.dataSourceMgr.TotalItemCount + 1, OnGetItemByIndex);
        mLoopListView.mOnBeginDragAction = OnBeginDrag;
        mLoopListView.mOnDragingAction = OnDraging;
        mLoopListView.mOnEndDragAction = OnEndDrag;
    }

    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        if (index < 0)
        {
            return null;
        }
        LoopListViewItem2 item = null;
        // The index equal to the data count is always the tip row, never a data row.
        if (index == englishAchievementView.dataSourceMgr.TotalItemCount)//如果显示到尽头，则执行显示底部提示条
        {
            // Only nonzero multiples of 10 trigger this. For example, index 20 sends "3" (20 / 10
            // + 1) and index 15 sends nothing.
            if (mLoadMoreCount > 0 && index > 0 && (index % 10) == 0)
            {
                englishAchievementView.UpdateMsgInfo((index / 10 + 1).ToString());
            }
            item = listView.NewListViewItem("ItemPrefab0");//显示提示条
            UpdateLoadingTip(item);//更新文字提示，区分显示没请求文字与请求显示文字
            return item;
        }
        // Until the view reports data, data rows come back as null items.
        if (!englishAchievementView.IsGetData)
        {
            return item;
        }
        // Index 5 needs at least 6 model entries; with fewer, the row returns null rather than
        // reading past the list.
        if (Singleton<EnglishAchievementModel>.Instance.MsgInfoList.Count < index + 1)//万一loopView向后请求又增加，但datasource还没同步的时候
        {
            return item;
        }
        ItemData itemData = DataSourceMgr.Get.GetItemDataByIndex(index);
        if (itemData == null)
        {
            return null;
        }
        item = listView.NewListViewItem("ItemPrefab1");//显示条目
        EnglishAchievementItem itemScript = item.GetComponent<EnglishAchievementItem>();
        // The flag stays on the item object, so Init runs only once per item even when the list
        // hands the same item out again.
        if (item.IsInitHandlerCalled == false)
        {
            item.IsInitHandlerCalled = true;
            itemScript.Init();
        }
        // The last data row drops its padding so nothing is added before the tip row.
        if (index == DataSourceMgr.Get.TotalItemCount - 1)
        {
            item.Padding = 0;
        }
        itemScript.SetItemData(itemData, index);
        return item;
    }

    //更新底部提示条的显示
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

        // In None the tip collapses to zero height, so it takes no space under the last row.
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
        // The later lookups need the tip row and the last data row both on screen; otherwise
        // dragging changes nothing.
        if(mLoopListView.ShownItemCount == 0)
        {
            return;
        }
        // While a load is pending (WaitLoad), dragging leaves the tip alone.
        if (mLoadingTipStatus != LoadingTipStatus.None && mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }
        LoopListViewItem2 bottomItem = mLoopListView.GetShownItemByItemIndex(DataSourceMgr.Get.TotalItemCount);
        if(bottomItem == null)
        {
            return;
        }
        LoopListViewItem2 endItem = mLoopListView.GetShownItemByItemIndex(DataSourceMgr.Get.TotalItemCount - 1);
        if (endItem == null)
        {
            return;
        }
        float endItemBottomDis = mLoopListView.GetItemCornerPosInViewPort(endItem, ItemCornerEnum.LeftBottom).y;
        // Arms the release once the sum reaches the tip height. With ViewPortSize 800, a corner y
        // of -700 gives 100 and switches to WaitRelease. A corner y of -750 gives 50, which drops
        // back to None if the tip was armed.
        if(endItemBottomDis + mLoopListView.ViewPortSize >= mLoadingTipItemHeight)
        {
            if(mLoadingTipStatus == LoadingTipStatus.None)
            {
                mLoadingTipStatus = LoadingTipStatus.WaitRelease;
                UpdateLoadingTip(bottomItem);
            }
        }
        else
        {
            if(mLoadingTipStatus == LoadingTipStatus.WaitRelease)
            {
                mLoadingTipStatus = LoadingTipStatus.None;
                UpdateLoadingTip(bottomItem);
            }
        }
    }
   

    void OnEndDrag()//当上拉到底部之后执行请求 当不到底则终止
    {
        if (mLoopListView.ShownItemCount == 0)
        {
            return;
        }
        if (mLoadingTipStatus != LoadingTipStatus.None && mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }
        LoopListViewItem2 bottomItem = mLoopListView.GetShownItemByItemIndex(DataSourceMgr.Get.TotalItemCount);
        if (bottomItem == null)
        {
            return;
        }
        // The tip's height may have changed during the drag, so the list re-measures it before
        // continuing.
        mLoopListView.OnItemSizeChanged(bottomItem.ItemIndex);
        if (mLoadingTipStatus == LoadingTipStatus.WaitRelease)
        {
            mLoadingTipStatus = LoadingTipStatus.WaitLoad;
            UpdateLoadingTip(bottomItem);
            // The request finishes by calling OnDataSourceLoadMoreFinished, which is the only path
            // out of WaitLoad.
            DataSourceMgr.Get.RequestLoadMoreDataList(mLoadMoreCount, OnDataSourceLoadMoreFinished);
        }
    }

    void OnDataSourceLoadMoreFinished()
    {
        if (mLoopListView.ShownItemCount == 0)
        {
            return;
        }
        // Acts only if still waiting, so a repeated or late callback does nothing.
        if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
        {
            mLoadingTipStatus = LoadingTipStatus.None;
            // The count again adds one for the tip row. RefreshAllShownItem then rebuilds the
            // visible rows, and with the state now None the tip collapses.
            mLoopListView.SetListItemCount(DataSourceMgr.Get.TotalItemCount + 1, false);
            mLoopListView.RefreshAllShownItem();
        }
    }

}
