/*
 * Fills one row of the purchase record list with time, amount, name and balance text, read by row
 * index from the shared FamilyBuyRecordModel list. Init must run once before SetItemData, since it
 * looks up the four Text children.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using DG.Tweening;
using Newtonsoft.Json;
using SuperScrollView;

/// <summary>
/// 创建时间：2020-06-08
/// 描述： 家庭币领取记录
/// </summary>
public class BuyRecordItem : MonoBehaviour
{

    private RectTransform ContentRect;

    /// <summary>
    /// item 描述
    /// </summary>
    private Text Content;
    /// <summary>
    /// item 时间
    /// </summary>
    private Text Time;
    /// <summary>
    /// 余额
    /// </summary>
    private Text Money;

    /// <summary>
    /// 钥匙余额
    /// </summary>
    private Text Balance;
    /// <summary>
    /// Stays -1 until SetItemData assigns a row.
    /// </summary>
    public int mItemDataIndex = -1;
    private JObject MsgData;

    public void Init()
    {
        ContentRect = transform.Find("Content").GetComponent<RectTransform>();
        Content = ContentRect.transform.Find("ContentDesc").GetComponent<Text>();
        Time = ContentRect.transform.Find("Time").GetComponent<Text>();
        Money = ContentRect.transform.Find("money").GetComponent<Text>();
        Balance = ContentRect.transform.Find("balance").GetComponent<Text>();
    }

    /// <summary>
    /// 设置item数据
    /// </summary>
    /// <param name="itemData"></param>
    /// <param name="itemIndex"></param>
    public void SetItemData(ItemData itemData, int itemIndex)
    {
        mItemDataIndex = itemIndex;
        mItemDataIndex = itemIndex;
        // An index past the model list leaves the texts this reused item showed for its previous
        // row.
        if (itemIndex < Singleton<FamilyBuyRecordModel>.Instance.MsgInfoList.Count)
        {
            // The text comes from the model list at itemIndex, not from itemData.
            MsgData = Singleton<FamilyBuyRecordModel>.Instance.MsgInfoList[mItemDataIndex];
            Time.text = MsgData["time"].Value<string>();
            Money.text = MsgData["good_amount"].Value<string>();
            Content.text = MsgData["good_name"].Value<string>();
            // The balance gets a fixed label prefix.
            Balance.text = "余额" + MsgData["balance"].Value<string>();
        }

    }
}
