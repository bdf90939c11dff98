/*
 * A lazily created singleton that fetches a component from a panel PanelManager has already built,
 * without opening that panel.
 */
using UnityEngine;

/// <summary>
/// 面板资源管理：按面板ID取面板上的组件
/// </summary>
public class ResManager
{
    private static ResManager instance;

    public static ResManager GetInstance()
    {
        if (instance == null)
        {
            instance = new ResManager();
        }
        return instance;
    }

    /// <summary>
    /// 面板未打开过时为null
    /// </summary>
    public T GetCompentForID<T>(int panelId) where T : Component
    {
        GameObject panel = Singleton<PanelManager>.Instance.GetPanel(panelId);
        // A panel destroyed by a scene change counts as absent, because GetPanel returns null for
        // it.
        return panel == null ? null : panel.GetComponent<T>();
    }
}
