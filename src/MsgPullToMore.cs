/*
 * Adds pull-up-to-load-more to the parent FamilyMsgView's message list, built on SuperScrollView's
 * LoopListView2. The list always has one slot beyond the data count: that last index is a loading
 * tip row (ItemPrefab0) and the rest are message rows (ItemPrefab1). Drag callbacks move
 * mLoadingTipStatus from None to WaitRelease when the user drags far enough past the last row.
 * Releasing moves it to WaitLoad and requests mLoadMoreCount more items. It returns to None when
 * the data source reports completion and the list count is reset.
 */
using UnityEngine;
using SuperScrollView;
using UnityEngine.UI;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;

public class MsgPullToMore : MonoBehaviour
{
    FamilyMsgView familyMsgView;
    Transform ContentObj;

    LoopListView2 mLoopListView;
    /// <summary>
    /// Height of the tip row in WaitRelease and WaitLoad, and also the drag threshold for reaching
    /// WaitRelease.
    /// </summary>
    float mLoadingTipItemHeight = 100;
    LoadingTipStatus mLoadingTipStatus = LoadingTipStatus.None;
    /// <summary>
    /// Also gates the notify_id request made while building the tip row: at 0, no request is sent.
    /// </summary>
    public int mLoadMoreCount = 20;

    void Start()
    {
        familyMsgView = transform.parent.GetComponent<FamilyMsgView>();
        ContentObj = familyMsgView.transform.Find("Viewport/Content");
        mLoopListView = GetComponent<LoopListView2>();
        // The item count is the data count plus one for the tip row; FamilyMsgView must sit on the
        // parent.
        mLoopListView.InitListView(familyMsgView.dataSourceMgr.TotalItemCount + 1, OnGetItemByIndex);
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
        // Building the tip row also calls FamilyMsgView.UpdateMsgInfo with the notify_id of the
        // last loaded message (index-1); index>0 skips this when the list is empty.
        if (index == familyMsgView.dataSourceMgr.TotalItemCount)
        {
            if (Singleton<FamilyMsgModel>.Instance.LastMsgItem != null)
            {
                Singleton<FamilyMsgModel>.Instance.LastMsgItem.SetLoadingHeight();
            }
            if (mLoadMoreCount > 0 && index>0)
            {
                familyMsgView.UpdateMsgInfo(Singleton<FamilyMsgModel>.Instance.MsgInfoList[index-1]["notify_id"].Value<string>());
            }
            item = listView.NewListViewItem("ItemPrefab0");
            UpdateLoadingTip(item);
            return item;
        }
        // Until the data has arrived, and for an index beyond MsgInfoList, real rows return null.
        if (!familyMsgView.IsGetData)
        {
            return item;
        }
        if (Singleton<FamilyMsgModel>.Instance.MsgInfoList.Count < index + 1)
        {
            return item;
        }
        // A missing item for an index in range yields no row.
        ItemData itemData = DataSourceMgr.Get.GetItemDataByIndex(index);
        if (itemData == null)
        {
            return null;
        }
        item = listView.NewListViewItem("ItemPrefab1");
        var itemScript = item.GetComponent<FamilyMsgItem>();
        // NewListViewItem can hand back a pooled item, so Init runs only the first time a given
        // item is used.
        if (item.IsInitHandlerCalled == false)
        {
            item.IsInitHandlerCalled = true;
            itemScript.Init();
        }
        // The last real row gets no padding.
        if (index == DataSourceMgr.Get.TotalItemCount-1)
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
        // None collapses the tip row to height 0 so it takes no space; the other two states give
        // it mLoadingTipItemHeight and switch between the arrow and the waiting icon.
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
        // Drag updates act only while idle or waiting for release, and need both the tip row and
        // the last real row on screen.
        if (mLoopListView.ShownItemCount == 0)
        {
            return;
        }
        if (mLoadingTipStatus != LoadingTipStatus.None && mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }
        //Get the tip item 
        LoopListViewItem2 item = mLoopListView.GetShownItemByItemIndex(DataSourceMgr.Get.TotalItemCount);
        if (item == null)
        {
            return;
        }
        LoopListViewItem2 lastRealItem = mLoopListView.GetShownItemByItemIndex(DataSourceMgr.Get.TotalItemCount-1);
        if (lastRealItem == null)
        {
            return;
        }
        //Get the tip item left bottom corner postion in the viewport
        float itemPos = mLoopListView.GetItemCornerPosInViewPort(lastRealItem, ItemCornerEnum.LeftBottom).y;
        //If count the tip item and the lastRealItem in viewport exceed the preset height,which tip tell user relase to load data else tell user to continue drag
        if (itemPos + mLoopListView.ViewPortSize >= mLoadingTipItemHeight)
        {
            // Only the None-to-WaitRelease change happens here; dragging back below the threshold
            // reverses it in the else branch. With ViewPortSize 800 and height 100, a corner y of
            // -650 gives 150 and arms the tip, while -750 gives 50 and does not.
            if (mLoadingTipStatus != LoadingTipStatus.None)
            {
                return;
            }
            mLoadingTipStatus = LoadingTipStatus.WaitRelease;
            UpdateLoadingTip(item);
        }
        else
        {
            if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
            {
                return;
            }
            mLoadingTipStatus = LoadingTipStatus.None;
            UpdateLoadingTip(item);
        }
    }

    void OnEndDrag()
    {
        if(mLoopListView.ShownItemCount == 0)
        {
            return;
        }
        if (mLoadingTipStatus != LoadingTipStatus.None && mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }
        //Get the tip item 
        LoopListViewItem2 item = mLoopListView.GetShownItemByItemIndex(DataSourceMgr.Get.TotalItemCount);
        //Refresh the tip item
        if (item == null)
        {
            return;
        }
        // The tip row is re-measured on release so the list layout picks up its current height.
        mLoopListView.OnItemSizeChanged(item.ItemIndex);
        //If the tip item prompt relase to load more we request new data 
        if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }
        mLoadingTipStatus = LoadingTipStatus.WaitLoad;
        UpdateLoadingTip(item);
        // The status stays WaitLoad, which blocks further drag handling, until
        // OnDataSourceLoadMoreFinished runs.
        DataSourceMgr.Get.RequestLoadMoreDataList(mLoadMoreCount, OnDataSourceLoadMoreFinished);
    }

    void OnDataSourceLoadMoreFinished()
    {
        if (mLoopListView.ShownItemCount == 0)
        {
            return;
        }
        // Results are applied only while a load started here is pending; the new count again
        // reserves one slot for the tip, and every shown item is rebuilt.
        if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
        {
            mLoadingTipStatus = LoadingTipStatus.None;
            mLoopListView.SetListItemCount(DataSourceMgr.Get.TotalItemCount + 1,false);
            mLoopListView.RefreshAllShownItem();
        }
    }
}
