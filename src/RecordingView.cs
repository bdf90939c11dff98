/*
 * Switches between two button layouts for recording and turns clicks into ReaderCommandEnum
 * commands for whoever sets callback. Entering the recording layout is driven from outside: Start
 * only sends the command, and the buttons change when PlayVoiceEnd is called. Leaving it happens
 * locally on Stop. Init, PlayVoiceEnd and the share methods all rely on the buttons that Awake
 * looks up by child name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 绘本录音面板：录音/停止、删除、分享按钮，命令通过callback交给配音管理
/// </summary>
public class RecordingView : MonoBehaviour
{
    /// <summary>
    /// 按钮命令回调（配音管理设置）
    /// </summary>
    public Action<ReaderCommandEnum> callback;

    private Button DubbingBtn;// 开始录音
    private Button StopBtn;// 停止录音
    private Button DeleteBtn;// 删除本页录音
    private Button ShareBtn;// 分享
    private bool IsRecording;

    private void Awake()
    {
        DubbingBtn = transform.Find("Dubbing").GetComponent<Button>();
        StopBtn = transform.Find("Stop").GetComponent<Button>();
        DeleteBtn = transform.Find("Delete").GetComponent<Button>();
        ShareBtn = transform.Find("Share").GetComponent<Button>();

        DubbingBtn.onClick.AddListener(OnClickDubbing);
        // Stop reuses the record handler. IsRecording decides which command goes out.
        StopBtn.onClick.AddListener(OnClickDubbing);
        DeleteBtn.onClick.AddListener(OnClickDelete);
        ShareBtn.onClick.AddListener(OnClickShare);
        // 全部页录完后才显示分享
        ShareBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// 初始化：回到未录音状态
    /// </summary>
    public void Init()
    {
        ShowRecordState(false);
    }

    /// <summary>
    /// 录音按钮：未录音时发开始命令，录音中时回到未录音状态并发结束命令
    /// </summary>
    public void OnClickDubbing()
    {
        if (!IsRecording)
        {
            // The layout is not changed here. Until PlayVoiceEnd arrives, IsRecording stays false
            // and another click sends Start again.
            SendCommand(ReaderCommandEnum.Start);
        }
        else
        {
            // The layout returns to idle before Stop is sent, so the receiver sees the buttons
            // already reset.
            ShowRecordState(false);
            SendCommand(ReaderCommandEnum.Stop);
        }
    }

    /// <summary>
    /// 录音开始（提示结束，麦克风开录）：显示录音中状态，只留停止按钮
    /// </summary>
    public void PlayVoiceEnd()
    {
        ShowRecordState(true);
    }

    /// <summary>
    /// 全部页都录完：显示分享按钮
    /// </summary>
    public void ShowShare()
    {
        ShareBtn.gameObject.SetActive(true);
        ShareBtn.interactable = true;
    }

    /// <summary>
    /// 分享结果回来：分享按钮可再次点击
    /// </summary>
    public void ShareCallBack()
    {
        ShareBtn.interactable = true;
    }

    private void OnClickDelete()
    {
        SendCommand(ReaderCommandEnum.Delete);
    }

    /// <summary>
    /// 分享中锁住按钮，等分享回调
    /// </summary>
    private void OnClickShare()
    {
        // The button stays locked until ShareCallBack or ShowShare enables it again.
        ShareBtn.interactable = false;
        SendCommand(ReaderCommandEnum.Share);
    }

    /// <summary>
    /// 录音中只显示停止按钮；未录音时显示录音和删除按钮
    /// </summary>
    private void ShowRecordState(bool isRecording)
    {
        IsRecording = isRecording;
        DubbingBtn.gameObject.SetActive(!isRecording);
        DeleteBtn.gameObject.SetActive(!isRecording);
        StopBtn.gameObject.SetActive(isRecording);
    }

    private void SendCommand(ReaderCommandEnum command)
    {
        // With no callback set, clicks still change the layout but the commands are dropped.
        if (callback != null)
        {
            callback(command);
        }
    }
}
