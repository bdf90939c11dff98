/*
 * Holds one Spine outfit name per body part for the main character.
 */
using System.Collections.Generic;

/// <summary>
/// 主人物装扮数据：身体部位 → 穿戴的Spine装扮名
/// </summary>
public class EquipmentInfoModel : Singleton<EquipmentInfoModel>
{
    public Dictionary<string, string> InitPropDic = new Dictionary<string, string>();

    /// <summary>
    /// 记录某部位的装扮（同一部位以新的为准）
    /// </summary>
    public void AddDataInitDic(string bodyPart, string spineName)
    {
        // Indexer assignment adds a new part or overwrites an existing one without throwing.
        InitPropDic[bodyPart] = spineName;
    }
}
