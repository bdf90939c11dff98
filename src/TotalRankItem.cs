/*
 * Fills one row of the family total ranking list. Init caches the child references and must run
 * before SetItemData. SetItemData reads the JObject at its index in
 * FamilyTotalRankModel.MsgInfoList. It fills in the nickname, rank, score, book count and
 * formatted total time. It shows a medal background for ranks 1 to 3 and the rank text otherwise,
 * and it highlights the row whose child id matches the logged-in user.
 */
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;
using Newtonsoft.Json.Linq;

//个人总榜的数据显示列表
public class TotalRankItem : MonoBehaviour
{
    RectTransform ContentRect;
    Text Content;
    Text Time;
    Text BookNum;
    Text Score;
    GameObject RankBG1;
    GameObject RankBG2;
    GameObject RankBG3;
    Text Rank;
    GameObject MyBG;
    JObject MsgData = null;
    int RankNum;
    /// <summary>
    /// Stays -1 until SetItemData runs; then holds the list index this row shows.
    /// </summary>
    public int mItemDataIndex = -1;
    public void Init()
    {
        ContentRect = transform.Find("Content").GetComponent<RectTransform>();
        Content = ContentRect.transform.Find("ContentDesc").GetComponent<Text>();
        Time = ContentRect.transform.Find("Time").GetComponent<Text>();
        BookNum = ContentRect.transform.Find("BookNum").GetComponent<Text>();
        Score = ContentRect.transform.Find("score").GetComponent<Text>();
        Rank   = ContentRect.transform.Find("Rank").GetComponent<Text>();
        RankBG1   = ContentRect.transform.Find("RankBG1").gameObject;
        RankBG2   = ContentRect.transform.Find("RankBG2").gameObject;
        RankBG3   = ContentRect.transform.Find("RankBG3").gameObject;
        MyBG   = ContentRect.transform.Find("BG/MyBG").gameObject;
    }

    public void SetItemData(ItemData itemData, int itemIndex)
    {
        mItemDataIndex = itemIndex;
        mItemDataIndex = itemIndex;
     
        // An index past the end of the list leaves the row's earlier contents unchanged.
        if (itemIndex < Singleton<FamilyTotalRankModel>.Instance.MsgInfoList.Count)
        {
        MsgData = Singleton<FamilyTotalRankModel>.Instance.MsgInfoList[mItemDataIndex];
        Content.text = MsgData["nickname"].Value<string>();
        Rank.text    = "第" + MsgData["rank"].Value<string>() + "名";
        Score.text    = MsgData["score"].Value<string>();
        BookNum.text = "绘本数：" + MsgData["zip_num"].Value<string>() + "本";
        Time.text    = "总时长：" + GetTime(MsgData["use_time"].Value<int>());
        RankNum      = MsgData["rank"].Value<int>();
        // All rank visuals are cleared first because a reused row may still show a medal from an
        // earlier rank.
        InitRankBGState();
        if (RankNum == 1)
        {
            RankBG1.SetActive(true);
        }
        else if (RankNum == 2)
        {
            RankBG2.SetActive(true);
        }else if(RankNum== 3)
        {
            RankBG3.SetActive(true);
        }else
        {
            Rank.gameObject.SetActive(true);
        }
       
        // Compared as strings with the logged-in ChildId, so only the user's own row gets the
        // highlight.
        if(MsgData["child_id"].Value<string>()== GlobalVars.UserDatas.ChildId)
        {
            MyBG.SetActive(true);
        }else
        {
            MyBG.SetActive(false);
        }
        }
    }

    private string GetTime(int time)
    {
        // Example: 3725 seconds gives hh 1, mm 2 and ss 5, which formats as "1:2'5''" with no zero
        // padding.
        int hh = time / 3600;
        int mm = (time - hh* 3600) / 60;
        int ss = (time - hh * 3600) - mm * 60;

        return hh + ":" + mm + "'" + ss + "''";
    }

    private void InitRankBGState()
    {
        RankBG1.SetActive(false);
        RankBG2.SetActive(false);
        RankBG3.SetActive(false);
        Rank.gameObject.SetActive(false);
    }
}
