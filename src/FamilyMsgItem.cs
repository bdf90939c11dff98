/*
 * One recycled parent-message row whose height grows with its text. Init records the preset height
 * and caches the texts. SetItemData fills the texts from FamilyMsgModel.MsgInfoList and resizes
 * the row.
 */
using Newtonsoft.Json.Linq;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 家长消息的一行：消息内容与时间，高度随内容变化
/// </summary>
public class FamilyMsgItem : MonoBehaviour
{
    private RectTransform ItemRect;
    private Text Content;
    private Text Time;
    private float InitHeight;       //预设的条目高度（最小高度）
    public int mItemDataIndex = -1;

    /// <summary>
    /// 找Content下的文字，记下预设高度；SetItemData之前执行一次
    /// </summary>
    public void Init()
    {
        ItemRect = GetComponent<RectTransform>();
        // The prefab's height becomes the minimum, and the row shrinks back to it when reused for
        // a short message.
        InitHeight = ItemRect.sizeDelta.y;
        Transform content = transform.Find("Content");
        Content = content.Find("ContentDesc").GetComponent<Text>();
        Time = content.Find("Time").GetComponent<Text>();
    }

    /// <summary>
    /// 按行号取FamilyMsgModel.MsgInfoList的消息（content、time）；行号超出时不变。显示最后一条的条目记为LastMsgItem
    /// </summary>
    public void SetItemData(ItemData itemData, int itemIndex)
    {
        mItemDataIndex = itemIndex;
        int count = Singleton<FamilyMsgModel>.Instance.MsgInfoList.Count;
        if (itemIndex < count)
        {
            JObject msgData = Singleton<FamilyMsgModel>.Instance.MsgInfoList[itemIndex];
            Content.text = msgData["content"].Value<string>();
            Time.text = msgData["time"].Value<string>();
            SetLoadingHeight();
            if (itemIndex == count - 1)
            {
                // Only the row bound to the last index is recorded. A reused row keeps this
                // reference until another row takes the last index.
                Singleton<FamilyMsgModel>.Instance.LastMsgItem = this;
            }
        }
    }

    /// <summary>
    /// 按消息内容与时间文字的高度设置条目高度，不小于预设高度
    /// </summary>
    public void SetLoadingHeight()
    {
        // Example: a preset of 120 with text 80 plus time 30 gives 120, while text 150 plus time
        // 30 gives 180.
        float height = Mathf.Max(InitHeight, Content.preferredHeight + Time.preferredHeight);
        ItemRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
    }
}
