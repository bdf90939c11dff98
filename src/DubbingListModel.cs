/*
 * Holds the dubbing rows shared by the list view and the pull-to-more list, plus the star count
 * shown in the details view; GetDubbingDataList appends each entry of a page without clearing
 * earlier ones.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

public class DubbingListModel : Singleton<DubbingListModel>
{
    public DubbingListView dubbingListView; 

    /// <summary>
    /// 配音数据
    /// </summary>
    public List<JObject> DubbingInfoList = new List<JObject>();

    /// <summary>
    /// 当前星星数量
    /// </summary>
    public int CurStarNum;
    
    /// <summary>
    /// 排序对应data
    /// </summary>
    /// <param name="Info"></param>
    public void GetDubbingDataList(JArray Info)
    {
        for (int i = 0; i < Info.Count; i++)
        {
            DubbingInfoList.Add(Info[i].Value<JObject>());
        }
    }

}
