using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// 英语学习记录列表的数据（EnglishAchievementView分页取来的行）
/// </summary>
public class EnglishAchievementModel : Singleton<EnglishAchievementModel>
{
    /// <summary>
    /// EnglishAchievementView fills this page by page, and EnglishAchievementItem reads it by
    /// index.
    /// </summary>
    public List<JObject> MsgInfoList = new List<JObject>();
}
