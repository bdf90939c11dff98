/*
 * Keeps one GameObject per panel id under the scene's Canvas. OpenPanel builds it on first use: it
 * adds the view script found in PanelViews, lets SceneBuilder.BuildPanel wire the content while
 * the panel is still inactive, and then shows the panel on top. Later opens only reactivate and
 * raise it. ClosePanel hides, and DeletePanel destroys the panel and forgets it. GetPanel, which
 * ResManager also uses, treats objects that Unity destroyed on a scene change as missing, so the
 * next open rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 面板管理：按面板ID在Canvas下创建（或重新显示）挂着面板脚本的物体
/// </summary>
public class PanelManager : Singleton<PanelManager>
{
    /// <summary>
    /// 面板ID与面板脚本；表中没有的面板打开为空面板
    /// </summary>
    private static readonly Dictionary<int, Type> PanelViews = new Dictionary<int, Type>
    {
        { 1, typeof(MainView) },
        { 2, typeof(DownLoadView) },
        { 3, typeof(BookZIPView) },
        { 4, typeof(AwardView) },
        { 5, typeof(KeyPanelView) },
        { 6, typeof(FamilySockView) },
        { 7, typeof(FamilyMsgView) },
        { PanelPath.READ_HEALTH_TIPS, typeof(HealthyTimeView) },
        { (int)Panel.FamilyCenterView, typeof(FamilyCenterView) },
        { (int)Panel.FamilyBuyRecordView, typeof(FamilyBuyRecordView) },
        { 34, typeof(ConfirmBuyView) },
        { (int)Panel.BuyDiamondsView, typeof(BuyDiamondsView) },
        { 58, typeof(AllPackageBuyView) },
        { 63, typeof(FamilyTotalRankView) },
        { 67, typeof(ActivityView) },
        { 70, typeof(ActiveCodeView) },
        { 74, typeof(DubbingHeighScoreView) },
        { 81, typeof(TaskView) },
        { 85, typeof(BookZIPDetailView) },
        { 86, typeof(AchievementView) },
        { 87, typeof(EnglishAchievementView) },
        { UIPanelType.RecordingPanel, typeof(RecordingView) },
        { UIPanelType.DubbingListPanel, typeof(DubbingListView) },
        { UIPanelType.DubbingListDetailsPanel, typeof(DubbingListDetailsView) },
        { UIPanelType.MapPanel, typeof(MapView) },
        { UIPanelType.FallDownPanel, typeof(FallDownView) },
        { UIPanelType.NetErrorPanel, typeof(NetErrorView) },
        { UIPanelType.NoPassPanel, typeof(NoPassBoxView) },
        { UIPanelType.Notice, typeof(NoticeView) },
        { PanelPath.TODAY_READ_COMPLTE_view, typeof(TodayCompleteView) },
    };

    /// <summary>
    /// Created panels by id. An entry can still point at an object Unity has destroyed, so every
    /// read goes through Unity's overloaded null check.
    /// </summary>
    private readonly Dictionary<int, GameObject> panels = new Dictionary<int, GameObject>();

    /// <summary>
    /// 当前打开的面板数
    /// </summary>
    public int PanelLayer
    {
        // Counts activeSelf, so a panel that is switched on but hidden because its parent is
        // inactive still counts as open.
        get { return panels.Values.Count(p => p != null && p.activeSelf); }
    }

    /// <summary>
    /// 打开面板：已有则显示并置顶，否则在Canvas下新建
    /// </summary>
    public void OpenPanel(int panelId, bool isHideOther = false, bool isTop = false, bool isAnim = false)
    {
        GameObject panel = GetPanel(panelId);
        if (panel == null)
        {
            GameObject canvas = GameObject.Find("Canvas");
            if (canvas == null)
            {
                // Fallback when no active object named Canvas exists. It carries only a Canvas
                // component, with no CanvasScaler.
                canvas = new GameObject("Canvas", typeof(Canvas));
            }
            Type view;
            // An id missing from the table leaves view null. For example, id 40 gives an empty
            // object named "Panel40", with no script and no BuildPanel call.
            PanelViews.TryGetValue(panelId, out view);
            panel = new GameObject(view != null ? view.Name : "Panel" + panelId);
            panel.SetActive(false);
            panel.transform.SetParent(canvas.transform, false);
            if (view != null)
            {
                panel.AddComponent(view);
                SceneBuilder.BuildPanel(panel);
            }
            // This also overwrites an entry whose object was destroyed, which GetPanel reported as
            // null.
            panels[panelId] = panel;
        }
        // UI under a Canvas draws in sibling order, so the last sibling appears above every other
        // panel.
        panel.transform.SetAsLastSibling();
        panel.SetActive(true);
    }

    /// <summary>
    /// 隐藏面板（保留，下次打开时重新显示）
    /// </summary>
    public void ClosePanel(int panelId)
    {
        GameObject panel = GetPanel(panelId);
        if (panel != null)
        {
            panel.SetActive(false);
        }
    }

    /// <summary>
    /// 销毁面板
    /// </summary>
    public void DeletePanel(int panelId)
    {
        GameObject panel = GetPanel(panelId);
        if (panel != null)
        {
            // The panel is hidden first because Object.Destroy only takes effect at the end of the
            // frame, and it would stay visible until then.
            panel.SetActive(false);
            UnityEngine.Object.Destroy(panel);
        }
        // The id is removed even when the object is already gone, which clears entries left behind
        // by a scene change.
        panels.Remove(panelId);
    }

    /// <summary>
    /// 已创建的面板物体（场景切换后已销毁的不算）
    /// </summary>
    public GameObject GetPanel(int panelId)
    {
        GameObject panel;
        return panels.TryGetValue(panelId, out panel) && panel != null ? panel : null;
    }
}
