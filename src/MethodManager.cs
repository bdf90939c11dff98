/*
 * Collects helpers used across the app. Its main job is checking server replies in ToJObject,
 * which turns errorcode 0 into a parsed object. Any other outcome produces a prompt, an optional
 * callback and a null result.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 公共方法：网络状态、服务器数据解析、错误提示、场景切换、语言音频
/// </summary>
public class MethodManager : SingletonMonoBehaviour<MethodManager>
{
    /// <summary>
    /// 设备是否联网
    /// </summary>
    public bool GetNetworkState()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// 解析服务器返回：errorcode为0时返回数据，否则提示msg并返回null（解析失败也返回null）
    /// </summary>
    public JObject ToJObject(string str, Action failCallBack = null)
    {
        JObject jObj = null;
        try
        {
            jObj = JsonConvert.DeserializeObject<JObject>(str);
        }
        catch (JsonException e)
        {
            // Only JsonException is caught; a malformed reply is logged and then handled like a
            // failed one.
            Debug.LogError("服务器数据解析失败：" + e.Message);
        }
        // A reply that lacks errorcode counts as a failure, the same as a nonzero code.
        if (jObj != null && jObj["errorcode"] != null && jObj["errorcode"].Value<int>() == 0)
        {
            return jObj;
        }
        if (jObj != null && jObj["msg"] != null)
        {
            OpenErrorInfo(jObj["msg"].Value<string>());
        }
        // The callback runs on every failure, including parse errors where no message is shown.
        // For example, {"errorcode":3,"msg":"x"} prompts x, runs the callback and returns null.
        if (failCallBack != null)
        {
            failCallBack();
        }
        return null;
    }

    /// <summary>
    /// 弹出错误提示
    /// </summary>
    public void OpenErrorInfo(string msg)
    {
        Singleton<PromptModel>.Instance.OpenPromptUI(PromptType.OneBtnType, "提示", msg, "确定", null);
    }

    /// <summary>
    /// 切换场景并记录当前场景
    /// </summary>
    public void LoadSceneManager(string sceneName, bool isShowLoading = false, bool isAsync = false)
    {
        GlobalVars.CurLoadScene = sceneName;
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// 按当前语言播放中文或英文音频，播完回调
    /// </summary>
    public void AudioLanguage(string cnPath, string enPath, Action callBack)
    {
        // Every language other than CHINESE gets the English path.
        string path = Localization.Instance.CurrentLanguage == Localization.CHINESE ? cnPath : enPath;
        SingletonMonoBehaviour<AudioManager>.Instance.LocalAudioCallBack(path, callBack);
    }

    /// <summary>
    /// 主摄像机开关与AI魔法模式
    /// </summary>
    public void MainCameraState(bool isShow, bool isOpenMagic)
    {
        // Only stores the two flags in GlobalVars.
        GlobalVars.CameraIsShow = isShow;
        GlobalVars.IsOpenMagic = isOpenMagic;
    }

    /// <summary>
    /// iOS上隐藏（审核要求不显示购买入口）
    /// </summary>
    public void IosHide(GameObject obj)
    {
        // Hides the object only on the iPhone player; other platforms leave it as it is.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// 关闭AI魔法模式
    /// </summary>
    public void CloseAI()
    {
        GlobalVars.IsOpenMagic = false;
    }
}
