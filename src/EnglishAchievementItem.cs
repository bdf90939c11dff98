/*
 * One recycled row of the English learning list. Init caches its three texts, and SetItemData
 * fills them from EnglishAchievementModel.MsgInfoList at the given index.
 */
using Newtonsoft.Json.Linq;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 英语学习记录的一行：书名、学习时长、词汇数
/// </summary>
public class EnglishAchievementItem : MonoBehaviour
{
    private Text BookName;
    private Text Time;
    private Text WordNum;
    public int mItemDataIndex = -1;

    /// <summary>
    /// 找Content下的文字，SetItemData之前执行一次
    /// </summary>
    public void Init()
    {
        Transform content = transform.Find("Content");
        BookName = content.Find("BookName").GetComponent<Text>();
        Time = content.Find("Time").GetComponent<Text>();
        WordNum = content.Find("WordNum").GetComponent<Text>();
    }

    /// <summary>
    /// 按行号取EnglishAchievementModel.MsgInfoList的一行（book_name、duration、word_num）；行号超出时不变
    /// </summary>
    public void SetItemData(ItemData itemData, int itemIndex)
    {
        // The index is recorded even when it is out of range, so mItemDataIndex always reflects
        // the last request.
        mItemDataIndex = itemIndex;
        // An out-of-range index leaves the texts showing whatever row this object displayed
        // before.
        if (itemIndex < Singleton<EnglishAchievementModel>.Instance.MsgInfoList.Count)
        {
            JObject msgData = Singleton<EnglishAchievementModel>.Instance.MsgInfoList[itemIndex];
            BookName.text = msgData["book_name"].Value<string>();
            Time.text = msgData["duration"].Value<string>();
            WordNum.text = msgData["word_num"].Value<string>();
        }
    }
}
