/*
 * Leaves the family-center panel. Awake wires the button at TitleBG/Return to OnClickReturn, and
 * SetCallBack stores an action and whether entry came from the main view. A click closes panel 31,
 * restores the main view's 3D camera and cloud AI when entered from there, then runs the stored
 * action once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 家长中心（面板31）：打开它的界面可设一个回调，离开家长中心时执行
/// </summary>
public class FamilyCenterView : MonoBehaviour
{
    private Button Return;

    private Action CallBack;
    private bool IsMainEnter;

    private void Awake()
    {
        Return = transform.Find("TitleBG/Return").GetComponent<Button>();

        Return.onClick.AddListener(OnClickReturn);
    }

    /// <summary>
    /// callBack在离开家长中心时执行一次（如购书界面继续购买、钥匙界面打开鹿币记录）；isMainEnter为是否从主界面进入
    /// </summary>
    public void SetCallBack(Action callBack, bool isMainEnter)
    {
        CallBack = callBack;
        IsMainEnter = isMainEnter;
    }

    /// <summary>
    /// 关闭家长中心；从主界面进入的恢复主界面的摄像机与AI；再执行回调
    /// </summary>
    private void OnClickReturn()
    {
        Singleton<PanelManager>.Instance.ClosePanel((int)Panel.FamilyCenterView);
        // IsMainEnter keeps its last value, since returning does not reset it.
        if (IsMainEnter)
        {
            MainView mainView = ResManager.GetInstance().GetCompentForID<MainView>(1);
            if (mainView != null)
            {
                mainView.ShowCamera3D();
                mainView.OpenCloudAI();
            }
        }
        // The callback is cleared before it runs, so a later return does not repeat it.
        Action call = CallBack;
        CallBack = null;
        if (call != null)
        {
            call();
        }
    }

}
