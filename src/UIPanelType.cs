/// <summary>
/// 面板ID（与PanelManager的面板表一致）
/// </summary>
public static class UIPanelType
{
    /// <summary>
    /// These nine IDs run consecutively from 90 to 98, with no gaps or repeats.
    /// </summary>
    public const int RecordingPanel = 90;
    public const int DubbingListPanel = 91;
    public const int DubbingListDetailsPanel = 92;
    public const int GainPanel = 93;
    public const int MapPanel = 94;
    public const int FallDownPanel = 95;
    public const int NetErrorPanel = 96;
    public const int NoPassPanel = 97;
    public const int Notice = 98;
}
