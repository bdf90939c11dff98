/*
 * Singleton store of session state shared across the screens: user level, the current video,
 * dubbing-list entry data and two tallies. DubbingInfoDic records which numbered parts have been
 * done for each id. DubbingScoreDic keeps one score per part, and their average is the final
 * score.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class UIDemo_Model : Singleton<UIDemo_Model>
{
    //等级
    public string UserLevelId;

    //当前视频id
    public string CurVideoId;

    //是否游客登陆
    public bool IsTouristLogin;

    //进入配音列表
    public bool IsDubbingListEnter;

    //配音列表进入的配音URL
    public string DubbingListEnterURL;

    //进入配音列表的时候的视频列表数据
    public JArray DubbingListInfoArray;

    //配音列表得分(爱心得分)
    public string DubbingListScore;

    //配音列表ID
    public string DuubingListID;

    //配音列表当前等级
    public int CurLevel;

    //h5下载页
    public string shareh5url;
  
    
    
    //数据当中的视频的道具和场景是否已经全部下载
    public bool IsInit;

    //是否已经显示请佩戴耳机提示
    public bool IsNeedAuido;

    //是否有配音数据
    public bool UserIsDubbing = true;

    //判断哪个配音视频已经在后台跑起来
    public Dictionary<string, List<int>> DubbingInfoDic = new Dictionary<string, List<int>>();

    /// <summary>
    /// Adds curPro to the id's list of parts, creating the list on first use; a repeated part is
    /// ignored.
    /// </summary>
    public void AddDubbingInfoDic( string id, int curPro)
    {
        if (DubbingInfoDic.ContainsKey(id))
        {
            if (!DubbingInfoDic[id].Contains(curPro))
            {
                DubbingInfoDic[id].Add(curPro);
            }
        }
        else
        {
            List<int> proList = new List<int>();
            proList.Add(curPro);
            DubbingInfoDic.Add(id, proList);
        }
    }

    //判断某个ID是否全部完成
    public bool DubbingIsAllComplte( string id ,int curTotalCount)
    {
        bool isAllComplete = true;
        if (DubbingInfoDic.ContainsKey(id))
        {
            // Parts are numbered from 1. With a count of 3 and parts {1,3} recorded, 2 is missing
            // and the result is false. Parts above the count do not matter, and a count of 0
            // returns true for any known id.
            for (int i = 1; i <= curTotalCount; i++)
            {
                if (!DubbingInfoDic[id].Contains(i))
                {
                    isAllComplete = false;
                    break;
                }
            }
        }
        else
        {
            isAllComplete = false;
        }
        return isAllComplete;
    }

    //判断某个ID是否已经配音过
    public bool IsDubbing( string id )
    {
        // True as soon as any part of the id has been recorded, even if not every part is
        // complete.
        if (DubbingInfoDic.ContainsKey(id))
        {
            return true;
        }
        return false;
    }

    public Dictionary<int, int> DubbingScoreDic = new Dictionary<int, int>();

    public void AddDubbingScoreDic(int curPro, int score)
    {
        if (DubbingScoreDic.ContainsKey(curPro))
        {
            // A repeat for the same part replaces the earlier score rather than adding a second
            // one.
            DubbingScoreDic[curPro] = score;
        }
        else
        {
            DubbingScoreDic.Add(curPro, score);
        }
    }

    public int GetDubbingLastScore()
    {
        int sum = 0;
        foreach (var p in DubbingScoreDic)
        {
            sum = sum + p.Value;
        }
        // The empty check avoids dividing by zero.
        if (DubbingScoreDic.Count == 0)
        {
            return 0;
        }
        
        // Integer division truncates: scores 80, 85 and 90 sum to 255 and give 85, while 80 and 85
        // give 82.
        sum = sum / DubbingScoreDic.Count;
        return sum;
    }

}
