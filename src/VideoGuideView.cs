/*
 * Plays a list of guide video URLs one after another on a RawImage, and hides the image until each
 * clip reports ready. SetInfo starts the sequence, and each END event moves CurIndex on. Finish
 * runs after the last clip or on skip: it stops the player, runs the callback once, clears
 * TaskModel's callback when it is the same delegate, and closes panel 81.
 */
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新手任务1的视频引导（任务界面的子界面）：按顺序播放引导视频，播完或跳过后执行任务回调并关闭任务界面
/// </summary>
public class VideoGuideView : MonoBehaviour
{
    private RawImage Video;
    private VoidVideoPlayer Player;
    private Button SkipBtn;

    private JArray VideoList;       //引导视频地址列表
    private int CurIndex;
    private Action CallBack;

    private void Awake()
    {
        Video = transform.Find("Video").GetComponent<RawImage>();
        SkipBtn = transform.Find("SkipBtn").GetComponent<Button>();
        // The player is created and its listeners are registered once here, so Awake must run
        // before SetInfo.
        Player = Video.gameObject.AddComponent<VoidVideoPlayer>();
        Player.AddEventListener(VoidAREvent.READY, OnReady);
        Player.AddEventListener(VoidAREvent.END, OnEnd);
        SkipBtn.onClick.AddListener(Finish);
    }

    /// <summary>
    /// info为引导视频地址（字符串）的数组，可为空（只等跳过）；callBack在引导结束时执行一次
    /// </summary>
    public void SetInfo(JArray info, Action callBack)
    {
        VideoList = info;
        CallBack = callBack;
        CurIndex = 0;
        PlayCurrent();
    }

    private void PlayCurrent()
    {
        // Hidden until OnReady supplies the new clip's texture, so the previous frame is not
        // shown.
        Video.enabled = false;
        if (VideoList == null || CurIndex >= VideoList.Count)
        {
            return;
        }
        // Each entry is read as a string URL.
        Player.url = VideoList[CurIndex].Value<string>();
        Player.Play();
    }

    private void OnReady(VoidAREvent evt)
    {
        Video.texture = Player.texture;
        Video.enabled = true;
    }

    /// <summary>
    /// 一段播完放下一段，最后一段播完结束引导
    /// </summary>
    private void OnEnd(VoidAREvent evt)
    {
        CurIndex++;
        if (VideoList != null && CurIndex < VideoList.Count)
        {
            PlayCurrent();
        }
        else
        {
            Finish();
        }
    }

    /// <summary>
    /// 结束引导：回调只执行一次（同一回调从任务数据里清掉，任务界面关闭时不再重复执行），再关闭任务界面
    /// </summary>
    private void Finish()
    {
        Player.Stop();
        Action call = CallBack;
        // Cleared before the call, so a second Finish finds null and runs nothing. This covers a
        // skip press after the last END.
        CallBack = null;
        // Delegates compare equal when they share target and method, so only TaskModel's copy of
        // this same callback is cleared.
        if (call != null && Singleton<TaskModel>.Instance.CallBack == call)
        {
            Singleton<TaskModel>.Instance.CallBack = null;
        }
        if (call != null)
        {
            call();
        }
        Singleton<PanelManager>.Instance.ClosePanel(81);
    }

    private void OnDisable()
    {
        // Playback stops whenever this object is disabled, not only through Finish.
        Player.Stop();
    }
}
