/*
 * Shows a channel-code popup and, once the server accepts the code, runs the download action
 * passed in. The popup object is built on the first call and then reused; each later opening only
 * clears its input and raises its draw order. Confirm sends the typed code. A successful reply
 * marks the user as having a channel, closes the popup and runs the stored action.
 */
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 家长设置：渠道包绘本的渠道码弹窗
/// </summary>
public class FamilySetModel : Singleton<FamilySetModel>
{
    /// <summary>
    /// 是否从主界面进入家长设置（下载流程里打开时为false）
    /// </summary>
    public bool IsMainEnter;

    private GameObject channelSetUI;
    private InputField channelInput;
    /// <summary>
    /// Replaced on every OpenChannelSet call, so only the latest caller's action runs; closing the
    /// popup leaves it stored but unused.
    /// </summary>
    private Action DownloadCallBack;

    /// <summary>
    /// 打开渠道码弹窗：渠道码由服务器设置成功后执行downloadCallBack；关闭则不下载
    /// </summary>
    public void OpenChannelSet(Action downloadCallBack)
    {
        DownloadCallBack = downloadCallBack;
        if (channelSetUI == null)
        {
            GameObject canvas = GameObject.Find("Canvas");
            if (canvas == null)
            {
                // Used when the scene has no object named Canvas, so the popup always has a
                // parent.
                canvas = new GameObject("Canvas", typeof(Canvas));
            }
            channelSetUI = new GameObject("ChannelSetUI");
            channelSetUI.transform.SetParent(canvas.transform, false);
            Transform root = channelSetUI.transform;
            root.Find("Title").GetComponent<Text>().text = "渠道绘本";
            root.Find("Content").GetComponent<Text>().text = "请输入渠道码";
            channelInput = root.Find("InputField").GetComponent<InputField>();
            root.Find("ConfirmBtn").GetComponent<Button>().onClick.AddListener(OnClickConfirm);
            root.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(CloseChannelSet);
        }
        channelInput.text = string.Empty;
        // Moves the popup after its siblings so it draws above them.
        channelSetUI.transform.SetAsLastSibling();
        channelSetUI.SetActive(true);
    }

    private void OnClickConfirm()
    {
        SingletonMonoBehaviour<NetManager>.Instance.GetChannelToServer(channelInput.text, ChannelCallBack);
    }

    /// <summary>
    /// 服务器接受渠道码后记下用户已有渠道，关闭弹窗并下载；不接受时ToJObject已提示，弹窗不变
    /// </summary>
    private void ChannelCallBack(string str)
    {
        JObject jsonInfo = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str);
        if (jsonInfo != null)
        {
            if (GlobalVars.UserDatas != null)
            {
                GlobalVars.UserDatas.IsHaveChannel = true;
            }
            // A success reply may still carry a message, which is shown in the same prompt used
            // for errors before the popup closes.
            if (jsonInfo["msg"] != null)
            {
                SingletonMonoBehaviour<MethodManager>.Instance.OpenErrorInfo(jsonInfo["msg"].Value<string>());
            }
            CloseChannelSet();
            if (DownloadCallBack != null)
            {
                DownloadCallBack();
            }
        }
    }

    private void CloseChannelSet()
    {
        if (channelSetUI != null)
        {
            channelSetUI.SetActive(false);
        }
    }
}
