/*
 * Holds the shared state of the total-rank list in one singleton: the rows received so far,
 * whether the list is in self mode or top mode, and the view that shows them. GetMsgDataList
 * merges each server batch into the rows, skipping any row whose id is already there.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FamilyTotalRankModel : Singleton<FamilyTotalRankModel>
{
    public FamilyTotalRankView familyTotalRankView;
    public List<JObject> MsgInfoList = new List<JObject>();
    public bool IsFindSelf = true;
    /// <summary>
    /// Each incoming row is compared by its string "id" against every stored row. For example, with
    /// stored ids a and b and a batch of a and c, only c is added and the count becomes 3. Repeats
    /// inside one batch are also dropped, because rows added earlier in the loop are already in the
    /// list.
    /// </summary>
    public void GetMsgDataList(JArray Info) {
        for (int i = 0; i < Info.Count; i++)
        {
            if (MsgInfoList.Count > 0) {
                bool isListed = false;
                for (int b = 0; b < MsgInfoList.Count; b++)
                {
                    if (MsgInfoList[b]["id"].Value<string>() == Info[i]["id"].Value<string>()) {
                        isListed = true;
                        break;
                    }
                }
                if (!isListed)
                {
                    MsgInfoList.Add(Info[i].Value<JObject>());
                }
            }
            else { MsgInfoList.Add(Info[i].Value<JObject>()); }
        }
        Debug.Log("数据数量==="+ MsgInfoList.Count) ;
    }
}
