/// <summary>
/// 计划封面类型
/// </summary>
public enum CoverType
{
    /// <summary>
    /// 计划全部读完的奖励封面
    /// </summary>
    AWARD,
    /// <summary>
    /// 今天未完成时的推荐封面
    /// </summary>
    NOCOMPLETERECOMMED,
}
