/// <summary>
/// 绘本类型：阅读计划里的绘本或普通绘本
/// </summary>
public enum BookType
{
    /// <summary>
    /// 阅读计划绘本
    /// </summary>
    ReadPlanBook,
    /// <summary>
    /// 普通绘本
    /// </summary>
    OrdinaryBook,
}
