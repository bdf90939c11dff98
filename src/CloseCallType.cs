/// <summary>
/// 封面关闭时的后续操作
/// </summary>
public enum CloseCallType
{
    /// <summary>
    /// 关闭后不做其他操作
    /// </summary>
    None,
}
