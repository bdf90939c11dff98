/*
 * Shared state of the gold record list: the rows FamilyBuyRecordView fills page by page, and a
 * reference to that view.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// 鹿币记录列表的数据；FamilyBuyRecordView在Awake里把自己放进familyBuyRecordView
/// </summary>
public class FamilyBuyRecordModel : Singleton<FamilyBuyRecordModel>
{
    public FamilyBuyRecordView familyBuyRecordView;
    public List<JObject> MsgInfoList = new List<JObject>();
}
