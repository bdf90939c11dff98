using System.Collections.Generic;
using UnityEngine;

public class DubbingModel : Singleton<DubbingModel>
{
    public bool IsInit;

    /// <summary>
    /// 用户头像
    /// </summary>
    public Sprite UserIcon;

    /// <summary>
    /// 解压资源是否成功，用来控制视频播放
    /// </summary>
    public int ZIPSuccessId = 0;

    /// <summary>
    /// 是否是新的一页
    /// </summary>
    public bool IsNewPage;

    /// <summary>
    /// 配音完成
    /// </summary>
    public bool IsDubbingEnd;

    /// <summary>
    /// 配音分数缓存
    /// </summary>
    public Dictionary<int, int> ScoreList = new Dictionary<int, int>();

    /// <summary>
    /// 配音分数缓存
    /// </summary>
    /// <param name="pageIndex"></param>
    /// <param name="score"></param>
    public void AddScoreToDic(int pageIndex,int score)
    {
        // Adds a score for a new page and overwrites it for a repeat, so re-dubbing a page
        // replaces its score.
        if (!ScoreList.ContainsKey(pageIndex))
        {
            ScoreList.Add(pageIndex, score);
        }
        else
        {
            ScoreList[pageIndex] = score;
        }
    }

    /// <summary>
    /// 获取配音分数
    /// </summary>
    /// <returns></returns>
    public int GetDubbingScore()
    {
        // Integer average of the page scores, truncated: 80 and 85 give 165 / 2 = 82. An empty
        // list returns 0, which avoids dividing by zero.
        int score = 0;
        foreach (var entry in ScoreList)
        {
            score += entry.Value;
        }
        if (ScoreList.Count > 0)
        {
            return score / ScoreList.Count;
        }
        return 0;
    }

}
