using UnityEngine.UI;

/// <summary>
/// 加载界面数据：下载界面加载好的绘本封面
/// </summary>
public class LoadingModel : Singleton<LoadingModel>
{
    /// <summary>
    /// 当前绘本封面（下载界面封面加载完成后设置）
    /// </summary>
    public Image BookIcon;
}
