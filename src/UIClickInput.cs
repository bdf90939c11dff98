using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 重写了OnClick事件，可以绑定方法作为点击回调 相当于UIButton的增强
/// </summary>
public class UIClickInput : MonoBehaviour, IReadInput, IReadDisabled
{
    private Action call;
    private bool disabled = false;
    /// <summary>
    /// 实现了IReadInput的OnClick方法，在其中调用绑定的回调
    /// </summary>
    public void OnClick()
    {
        // With no callback bound, or while disabled, a click does nothing.
        if (call != null && !disabled)
        {
            call();
        }
    }

    /// <summary>
    /// 实现了IReadDisabled的SetDisabled方法
    /// </summary>
    public void SetDisabled(bool b)
    {
        this.disabled = b;
    }
    /// <summary>
    /// 修改点击绑定的回调
    /// </summary>
    /// <param name="a">绑定的回调方法</param>
    public void GetCallBack(System.Action a = null)
    {
        // Replaces any earlier callback; calling with no argument clears it.
        call = a;
    }
}
