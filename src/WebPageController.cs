/*
 * Hands a URL to the system through Application.OpenURL, then runs the optional callback at once
 * without waiting for any page.
 */
using System;
using UnityEngine;

/// <summary>
/// 网页控制：用系统浏览器打开外链
/// </summary>
public class WebPageController : SingletonMonoBehaviour<WebPageController>
{
    /// <summary>
    /// 打开网页；网页交给系统浏览器后执行回调（可为空）
    /// </summary>
    public void OpenURL(string url, Action callBack)
    {
        Debug.Log("打开网页=" + url);
        Application.OpenURL(url);
        if (callBack != null)
        {
            callBack();
        }
    }
}
