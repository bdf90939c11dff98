/// <summary>
/// 面板ID：与关闭它时用的UIPanelType或面板号相同
/// </summary>
public static class PanelPath
{
    /// <summary>
    /// Uses the same number as UIPanelType.NetErrorPanel, so opening it shows NetErrorView.
    /// </summary>
    public const int NETWORK_UI = UIPanelType.NetErrorPanel;
    public const int READ_HEALTH_TIPS = 20;
    public const int TODAY_READ_COMPLTE_view = 99;
}
