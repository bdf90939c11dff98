/*
 * Reports pointer presses on the object it sits on through EventSystem down and up events,
 * updating IsPress and calling EventCallback. SceneBuilder puts one on the video info's Process
 * object.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 进度条按下检测：挂在Slider上，按下时IsPress为true并回调true，松开时回调false
/// </summary>
public class SliderTouchCheck : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// 是否正按着进度条
    /// </summary>
    public bool IsPress { get; private set; }

    /// <summary>
    /// 按下（true）与松开（false）的回调
    /// </summary>
    public Action<bool> EventCallback;

    public void OnPointerDown(PointerEventData eventData)
    {
        // IsPress is updated before the callback, so a handler that reads it sees the new value.
        IsPress = true;
        if (EventCallback != null)
        {
            EventCallback(true);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        IsPress = false;
        if (EventCallback != null)
        {
            EventCallback(false);
        }
    }
}
