/*
 * Both methods do nothing unless GlobalVars.IsOpenLog is on; when it is, they write to the Unity
 * console and send the text to the server through NetManager.
 */
using UnityEngine;

/// <summary>
/// 打印日志
/// </summary>
public class DebugLogManager
{
    /// <summary>
    /// 打印日志
    /// </summary>
    /// <param name="info"></param>
    public static void DebugInfo(object info)
    {
        if (GlobalVars.IsOpenLog)
        {
            Debug.Log(info);
            // info must be non-null here, because its ToString() result is what gets sent.
            SingletonMonoBehaviour<NetManager>.Instance.getSaveAppDebugToServer(info.ToString());
        }
    }

    /// <summary>
    /// 打印错误日志
    /// </summary>
    /// <param name="info"></param>
    public static void DebugErrorInfo(object info)
    {
        if (GlobalVars.IsOpenLog)
        {
            Debug.LogError(info);
            SingletonMonoBehaviour<NetManager>.Instance.getSaveAppDebugToServer(info.ToString());
        }
    }
}
