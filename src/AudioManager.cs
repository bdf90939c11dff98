/*
 * Plays sound through one AudioSource on this object, from a Resources clip or from a clip
 * downloaded by URL with WWW, and lets other code pause, stop, resume and query it. Every play
 * path first runs GetAudioSource, which clears looping, and then replaces the shared clip, so a
 * new sound cuts off the current one. The coroutines wait one clip length before running a
 * callback and unloading unused resources.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 创建时间：2019-12-25
/// 描述：音频管理类
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    /// <summary>
    /// 声控组件
    /// </summary>
    AudioSource audioSource;

    /// <summary>
    /// 获取声控组件
    /// </summary>
    void GetAudioSource()
    {
        // Reuses an AudioSource already on the object and adds one only when none exists, so
        // repeated calls never stack sources.
        audioSource = this.gameObject.GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = this.gameObject.AddComponent<AudioSource>();
        }
        // Each clip starts without looping; only LocalAudio with isLoop loops.
        audioSource.loop = false;
    }

    /// <summary>
    /// 本地音频回调
    /// </summary>
    public System.Action CallBack;
    /// <summary>
    /// 本地音频回调
    /// </summary>
    /// <param name="url"></param>
    /// <param name="callBack"></param>
    public void LocalAudioCallBack(string url, System.Action callBack = null)
    {
        CallBack = callBack;
        // Passing an Action selects the LoadLocalAudio overload that runs the callback after
        // playback.
        StartCoroutine(LoadLocalAudio(url, callBack));
    }

    /// <summary>
    /// 播放本地音频
    /// </summary>
    /// <param name="url">地址</param>
    /// <param name="isLoop">是否循环播放</param>
    public void LocalAudio(string url, bool isLoop = false)
    {
        StartCoroutine(LoadLocalAudio(url, isLoop));
    }
    /// <summary>
    /// 播放本地音频携程
    /// </summary>
    /// <param name="url"></param>
    /// <param name="isLoop"></param>
    /// <returns></returns>
    IEnumerator LoadLocalAudio(string url, bool isLoop = false)
    {
        GetAudioSource();
        // The url is a Resources path; AudioLengh below reads clip.length, so a clip must load
        // here.
        audioSource.clip = Resources.Load(url) as AudioClip;
        if (isLoop)
        {
            audioSource.loop = true;
        }
        audioSource.Play();
        // Waits one clip length in scaled time; with looping on, the clip keeps playing past this
        // point and only the unload runs.
        yield return new WaitForSeconds(AudioLengh());
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// 播放本地音频携程
    /// </summary>
    /// <param name="url"></param>
    /// <param name="callBack"></param>
    /// <returns></returns>
    IEnumerator LoadLocalAudio(string url, System.Action callBack = null)
    {
        GetAudioSource();
        audioSource.clip = Resources.Load(url) as AudioClip;
        audioSource.Play();
        yield return new WaitForSeconds(AudioLengh());
        if (callBack != null)
            callBack();
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// 获取音频长度
    /// </summary>
    /// <returns></returns>
    public float AudioLengh()
    {
        // Reads the clip on the shared source, so GetAudioSource must have run and a clip must be
        // assigned.
        return audioSource.clip.length;
    }
    public bool IsPlaying()
    {
        if (audioSource != null)
        {
            if (audioSource.isPlaying)
            {
                return true;
            }
            return false;
        }
        else
            return false;
    }
    /// <summary>
    /// 获取正在播放的音频名
    /// </summary>
    /// <returns></returns>
    public string GetPlayName()
    {
        if (audioSource != null)
        {
            // Returns "-1" both when no source exists and when the source is paused or stopped.
            if (IsPlaying())
            {
                return audioSource.clip.name;
            }
            else
                return "-1";
        }
        else
            return "-1";
    }

    /// <summary>
    /// 获取是否有音频
    /// </summary>
    /// <returns></returns>
    public bool GetAudioPlay()
    {
        if (audioSource != null)
        {
            // True whenever a clip is assigned, even if it is paused or has finished.
            if (audioSource.clip!=null)
            {
                return true;
            }
            return false;
        }
        else
            return false;
    }
    /// <summary>
    /// 播放服务器音频
    /// </summary>
    /// <param name="url"></param>
    public void ServerAudio(string url, System.Action call = null, bool isComplete = false)
    {
        // The source must exist before LoadMusic runs, since that coroutine uses audioSource
        // directly.
        GetAudioSource();

        StartCoroutine(LoadMusic(url,call, isComplete));
    }

    /// <summary>
    /// 暂停播放
    /// </summary>
    public void PauseAudio()
    {
        Debug.Log("====PauseAudio");
        if (audioSource != null)
        {
            if (audioSource.isPlaying)
                audioSource.Pause();

        }
    }

    /// <summary>
    /// 停止播放
    /// </summary>
    public void StopAudio()
    {
        Debug.Log("====StopAudio");
        if (audioSource != null)
        {
            // Clearing loop means a later ContinuPlayAudio plays the clip once instead of looping.
            audioSource.loop = false;
            if (audioSource.isPlaying)
                audioSource.Stop();
        }
    }

    /// <summary>
    /// 继续播放
    /// </summary>
    public void ContinuPlayAudio()
    {
        if (audioSource != null)
        {
            audioSource.Play();
        }

    }

    #region 在线歌曲的播放
    IEnumerator LoadMusic(string url, System.Action call = null, bool isComplete = false)
    {
        WWW www = new WWW(url);
        // Waits until the download finishes; an error is only logged, and the code still goes on
        // to read a clip.
        yield return www;
        if (www.error != null)
        {
            DebugLogManager.DebugInfo(www.error);
        }
        var ac = www.GetAudioClip();
        //等待网络资源加载
        if (www.isDone)
        {
            audioSource.clip = ac;
            audioSource.Play();
            // With isComplete true the callback runs after one clip length; otherwise it runs
            // right after playback starts.
            if (isComplete)
            {
                yield return new WaitForSeconds(audioSource.clip.length);
                if (call != null)
                    call();
            }
            else
            {
                if (call != null)
                    call();
            }
        }
    }
    #endregion


}
