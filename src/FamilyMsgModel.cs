/*
 * Shared store of fetched parent messages as raw JSON objects, which FamilyMsgView fills and
 * clears on each showing.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// 家长消息列表的数据（FamilyMsgView取来的消息，按notify_id去重）
/// </summary>
public class FamilyMsgModel : Singleton<FamilyMsgModel>
{
    /// <summary>
    /// 显示最后一条消息的条目
    /// </summary>
    public FamilyMsgItem LastMsgItem;
    public List<JObject> MsgInfoList = new List<JObject>();
}
