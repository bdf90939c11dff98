/*
 * Holds the dubbing data shared with the list screen: the record cache, the ids selected for
 * deletion and state flags. Records are added with a content-based duplicate check and removed by
 * record_id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class UIDemo_DubbingListMode : Singleton<UIDemo_DubbingListMode> {

    public UIDemo_DubbingList dubbingListView;

    public bool IsPlayDubbingAudio;

    public bool IsPlayServerDubbingAudio;

    public bool IsDeleting;

    public List<JObject> DubbingInfoList = new List<JObject>();

    public List<string> DeleteDubbingId = new List<string>();

    public List<float> DubbingStartPlayTimeList = new List<float>();

    public void GetDubbingDataList(JArray Info)
    {
        for (int i = 0; i < Info.Count; i++)
        {
            // A record fetched again (e.g. the page refetched after a delete) is compared by content.
            if (DubbingInfoList.Exists(o => JToken.DeepEquals(o, Info[i])) == false)
            {
                // Each reply element is converted to a JObject, so every element of the array must
                // be an object.
                DubbingInfoList.Add(Info[i].Value<JObject>());
            }
        }
    }


    public void DeleteCacheData( string id )
    {
        for (int i = 0; i < DubbingInfoList.Count; i++)
        {
            // Only the first record with a matching record_id is removed, and the break stops the
            // loop before the shifted list is indexed again.
            if (DubbingInfoList[i]["record_id"].Value<string>() == id)
            {
                DubbingInfoList.Remove(DubbingInfoList[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Joins the selected ids with commas, e.g. ["3","7"] gives "3,7"; an empty list gives an empty
    /// string.
    /// </summary>
    public string GetDeleteDubbingId()
    {
        string ids = string.Empty;
        for (int i = 0; i < DeleteDubbingId.Count; i++)
        {
            if (i == 0)
            {
                ids += DeleteDubbingId[i];
            }
            else
            {
                ids = ids + "," + DeleteDubbingId[i];
            }
        }
        return ids;
    }
}
