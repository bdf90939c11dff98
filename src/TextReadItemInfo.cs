/*
 * Drives one row of the read-aloud list: it shows a page's text and clip length, and plays, pauses
 * or resumes that page's audio through AudioManager while a fill bar tracks progress. UpdateItem
 * binds the row to an index in TextReadController's lists and loads the clip to store its length
 * in ScoendTime. Playback is timed against the real clock: startTime marks each start and duration
 * holds the time left. Update resets the row when either that time or the bar runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class TextReadItemInfo : UILoopGridItem
{
    private TextReadView View;
    private Text PageDesc;
    private Button PlayBtn;
    private Button StopBtn;
    private Image ProcessIcon;
    private Text TimeText;
    private string audioName;
    private string pageDesc;

    private bool IsInit;

    public bool IsPause;
    private int Index;
  

    /// <summary>
    /// This keeps growing while paused, so OnClickStop takes the remaining time at the moment of
    /// the pause.
    /// </summary>
    private float ElapsedTime
    {
        get
        {
            return Time.realtimeSinceStartup - startTime;
        }
    }//从开始点击播放到暂停已经过去了多长时间

    private float duration ;//音频时长
    private float startTime;//记录点击时的现实时间

    private bool IsRecord;//进度条是否在跑
    private int ScoendTime;//进度条多少时间跑完

    /// <summary>
    /// Runs once per row object, on its first UpdateItem, since rows are reused for other indexes.
    /// </summary>
    void Init()
    {
        if (!IsInit)
        {
            View = GameObject.Find("UI_TextRead").GetComponent<TextReadView>();

            PageDesc = transform.Find("PageName").GetComponent<Text>();
            PlayBtn = transform.Find("PlayBtn").GetComponent<Button>();
            StopBtn = transform.Find("StopBtn").GetComponent<Button>();

            ProcessIcon = transform.Find("ProcessIcon").GetComponent<Image>();

            TimeText = transform.Find("TimeIcon/time").GetComponent<Text>();

            PlayBtn.onClick.AddListener(OnClickPlay);
            StopBtn.onClick.AddListener(OnClickStop);

            ProcessIcon.fillAmount = 0;

            IsRecord = false;

            IsInit = true;
        }
    }

    /// <summary>
    /// Rows are recycled, and _index picks the audio file and its page text for this row.
    /// </summary>
    public override void UpdateItem(int _index, GameObject _item)
    {
        Init();

        Index = _index;

        audioName = TextReadController.Instance.audioList[_index];
        pageDesc = TextReadController.Instance.audioDic[audioName];
        PageDesc.text = pageDesc;

        // A load still running for the page this row showed before is dropped.
        StopAllCoroutines();
        StartCoroutine(GetAudioLengh(GetAudioLocalUrl()));
    }

    void Update()
    {
        //此逻辑为播放完成逻辑 代表已经播放完成
        if (!View.IsOrderPlaying && ElapsedTime > duration && duration != 0 && !IsPause)
        {
            // For example, with 30 s left and 31 s elapsed since the start, Play shows again;
            // while duration is 0, no time is known and this never fires.
            StateInit();
        }

        //这里的处理是为了进度条与声音同步
        // Until the clip's length is known (ScoendTime 0), the bar waits and the clip's end resets
        // the row.
        if (IsRecord && ScoendTime > 0)
        {
            // fillAmount is clamped to 1, so the equality test is reached.
            ProcessIcon.fillAmount += Time.deltaTime / ScoendTime;
            // With ScoendTime 10 at 60 fps, each frame adds about 0.0017, so the bar is full after
            // about ten seconds and the row resets.
            if (ProcessIcon.fillAmount == 1)
            {
                DebugLogManager.DebugInfo("播放结束");
                IsRecord = false;
                ProcessIcon.fillAmount = 0;
                StateInit();
            }
        }
    }
    /// <summary>
    /// Stops and empties the bar without touching the buttons or the timers.
    /// </summary>
    public void InitProcess()
    {
        IsRecord = false;
        ProcessIcon.fillAmount = 0;
    }

    /// <summary>
    /// 状态初始化
    /// </summary>
    public void StateInit()
    {
        PlayBtn.gameObject.SetActive(true);
        StopBtn.gameObject.SetActive(false);
        duration = 0;
        IsPause = false;
    }

    void OnClickPlay()
    {
        // PlayAudioDeal resets every row; a paused row gets its bar and time left back below.
        float fill = ProcessIcon.fillAmount, left = duration;
        bool pause = IsPause;
        View.IsOrderPlaying = false;
        View.PlayAudioDeal();
        IsRecord = true;

        PlayBtn.gameObject.SetActive(false);
        StopBtn.gameObject.SetActive(true);

        // A resume restores the bar and the remaining time saved above and restarts the clock; a
        // fresh play starts the file, and waitEnd later supplies duration.
        if (pause)
        {
            ProcessIcon.fillAmount = fill;
            duration = left;
            startTime = Time.realtimeSinceStartup;
            IsPause = false;
            SingletonMonoBehaviour<AudioManager>.Instance.ContinuPlayAudio();

        }
        else
        {
            startTime = Time.realtimeSinceStartup;
            SingletonMonoBehaviour<AudioManager>.Instance.ServerAudio(GetAudioLocalUrl(), waitEnd);
        }
    }

    /// <summary>
    /// 顺序播放
    /// </summary>
    /// <param name="index"></param>
    public void OrderPlay(int index)
    {
        StateInit();
        if (Index == index)
        {
            // Timed like a tapped row, so a pause keeps the time left.
            startTime = Time.realtimeSinceStartup;
            duration = ScoendTime;
            IsRecord = true;
            PlayBtn.gameObject.SetActive(false);
            StopBtn.gameObject.SetActive(true);
        }
    }

    void OnClickStop()
    {
        IsRecord = false;
        IsPause = true;
        View.IsOrderPlaying = false;
        // For example, 30 s left and a pause after 12 s leaves 18 s for the resume.
        duration = duration - ElapsedTime;
        
        PlayBtn.gameObject.SetActive(true);
        StopBtn.gameObject.SetActive(false);

        SingletonMonoBehaviour<AudioManager>.Instance.PauseAudio();
    }

    /// <summary>
    /// Builds the path of this row's audio file in the book folder, adding the local-file prefix if
    /// it is missing; used for both the length load and playback.
    /// </summary>
    string GetAudioLocalUrl()
    {
        string url = Path.Combine(FileManager.PackagePath, string.Format("{0}/{1}", GlobalVars.BookId, audioName));
        if (!url.StartsWith(GlobalVars.LOCAL_FILE_STARTWITH))
        {
            url = GlobalVars.LOCAL_FILE_STARTWITH + url;
        }

        return url;
    }
    IEnumerator GetAudioLengh(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            DebugLogManager.DebugInfo(www.error);
            yield break;
        }
        AudioClip ac= www.GetAudioClip(true, true, AudioType.MPEG);
        // For example, 125.7 s gives 0 h, 2 min and 5 s, shown as "02:05", with ScoendTime 125.
        int clipHour = (int)ac.length / 3600;
        int clipMinute = (int)((ac.length - clipHour * 3600) / 60);
        int clipSecond = (int)(ac.length - clipHour * 3600 - clipMinute * 60);
        string minute = "00";
        string second = "00";
        if (clipMinute < 10)
        {
            minute = "0" + clipMinute;
        }
        else
        {
            minute = clipMinute.ToString();
        }
        if (clipSecond < 10)
        {
            second = "0" + clipSecond;
        }
        else
        {
            second = clipSecond.ToString();
        }
        TimeText.text = minute + ":" + second;

        ScoendTime = clipMinute * 60 + clipSecond;
    }
    /// <summary>
    /// Passed to ServerAudio; until AudioManager calls it, duration stays 0, so Update's end check
    /// does nothing.
    /// </summary>
    void waitEnd()
    {
        duration = SingletonMonoBehaviour<AudioManager>.Instance.AudioLengh();
        DebugLogManager.DebugInfo("初始="+ duration);
    }
}
