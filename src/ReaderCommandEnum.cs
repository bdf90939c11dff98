/// <summary>
/// 录音面板发给配音管理的命令
/// </summary>
public enum ReaderCommandEnum
{
    /// <summary>
    /// 开始录音
    /// </summary>
    Start,
    /// <summary>
    /// 结束录音
    /// </summary>
    Stop,
    /// <summary>
    /// 分享录音
    /// </summary>
    Share,
    /// <summary>
    /// 删除当前页录音
    /// </summary>
    Delete,
}
