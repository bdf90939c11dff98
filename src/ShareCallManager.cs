/// <summary>
/// 分享来源记录：分享前写入，分享结果回来时据此知道是哪里、哪种分享、哪条记录
/// </summary>
public static class ShareCallManager
{
    /// <summary>
    /// 分享入口标记（1：配音作品详情）
    /// </summary>
    public static int EnterMark;

    /// <summary>
    /// 分享方式（1：朋友圈，2：微信好友）
    /// </summary>
    public static int ShareType;

    /// <summary>
    /// 分享的记录ID
    /// </summary>
    public static int ShareId;
}
