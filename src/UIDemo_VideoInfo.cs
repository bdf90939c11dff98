/*
 * Drives the player controls for a media player controller: play and pause buttons, a seek slider,
 * current and total time labels, and a toggle that stretches the video image to the canvas height.
 * Update polls the controller each frame while it plays and the shared dubbing-audio flag is set.
 * It reads the duration once, moves the slider, and treats 99% progress as the end. The slider
 * writes back to the controller only during a touch, so the per-frame slider updates don't seek.
 * After the end is reached, the next Play press resets state through SetMediaPlayerController
 * before resuming.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Debug = UnityEngine.Debug;

// 控制Media player播放器
public class UIDemo_VideoInfo : MonoBehaviour 
{
    private UIDemo_PlayVideo UIDemoPlayVideo;

    public RawImage rawImage;   // 视频
    public GameObject ScaleObj; // 放大图标
    public Slider Process; // 播放进度条
    SliderTouchCheck touchView;
    public Text CurTime;// 当前时间
    public Text TotalTime;// 总时间

    public Button Play;// 播放按钮
    public Button Pause;// 暂停按钮
    public Button Scale; // 视频伸展按钮


    private bool IsInit;
    private IMediaPlayerController mMediaPlayerController;
    /// <summary>
    /// Zero means the duration has not been read yet, and Update keeps trying until the controller
    /// reports a positive value.
    /// </summary>
    private float mDuration;
    private float InitRawImgY;
    private float InitRawHeigh;
    private bool IsScale;
    private int curPlaySecond; // 当前播放视频第几秒
    private string playLocalDubbingFileName;
    private int curPlayLocalDubbingIndex;

    private bool IsInitVideo;

    private int CurMusicIndex; // 当前播放的背景音乐段落
    /// <summary>
    /// Set when Update detects the end, and cleared by the next OnClickPlay after it has reset the
    /// controls.
    /// </summary>
    private bool isStop;
    private void Awake()
    {
        touchView = Process.GetComponent<SliderTouchCheck>();
        touchView.EventCallback = EventCallback;
        Play.onClick.AddListener(OnClickPlay);
        Pause.onClick.AddListener(OnClickPause);
        Process.onValueChanged.AddListener(ValueChange);
        Scale.onClick.AddListener(OnClickScale);
        // The starting y and height are cached here so that InitRawImg can undo ScaleRawImg.
        InitRawImgY = rawImage.rectTransform.localPosition.y;
        InitRawHeigh = rawImage.rectTransform.sizeDelta.y;
        SingletonMonoBehaviour<CanvasSizeManager>.Instance.Init();
    }

    public void SetUIDemoPlayVideo(UIDemo_PlayVideo video)
    {
        UIDemoPlayVideo = video;
    }
    void InitRawImg()
    {
        UIDemoPlayVideo.Obj.SetActive(true);

        ScaleObj.SetActive(true);
        rawImage.rectTransform.sizeDelta = new Vector2(rawImage.rectTransform.sizeDelta.x, InitRawHeigh);
        rawImage.rectTransform.localPosition = new Vector3(rawImage.rectTransform.localPosition.x, InitRawImgY, rawImage.rectTransform.localPosition.z);
    }

    void ScaleRawImg()
    {
        rawImage.rectTransform.sizeDelta = new Vector2(rawImage.rectTransform.sizeDelta.x, SingletonMonoBehaviour<CanvasSizeManager>.Instance.GetCanvasHeight());
        // For example, with a cached height of 400 and a canvas height of 1200, up is 800 and the
        // image moves down 400 from its cached y.
        float up = SingletonMonoBehaviour<CanvasSizeManager>.Instance.GetCanvasHeight() - InitRawHeigh;
        rawImage.rectTransform.localPosition = new Vector3(rawImage.rectTransform.localPosition.x, InitRawImgY - up / 2, rawImage.rectTransform.localPosition.z);

        UIDemoPlayVideo.Obj.SetActive(false);

        ScaleObj.SetActive(false);
    }
    public void SetMediaPlayerController(IMediaPlayerController controller)
    {       
        CurMusicIndex = 0;
        InitState();
        mMediaPlayerController = controller;
        // Resetting the duration makes Update read it again from the new controller.
        mDuration = 0;
    }

    void InitState()
    {
        CurTime.text = "0'00''";
        TotalTime.text = "0'00''";
        Process.value = 0;
        Play.gameObject.SetActive(false);
        Pause.gameObject.SetActive(true);
    }
    public void PlayVideoEndState()
    {
        Play.gameObject.SetActive(true);
        Pause.gameObject.SetActive(false);
    }
    public void PlayVideoStartState()
    {
        Play.gameObject.SetActive(false);
        Pause.gameObject.SetActive(true);
    }
    void Update () 
    {
        // While the shared dubbing flag is off, nothing here runs, and the labels and slider stay
        // frozen even if the controller plays.
        if (mMediaPlayerController != null && mMediaPlayerController.isPlaying && Singleton<UIDemo_DubbingListMode>.Instance.IsPlayDubbingAudio)
        {
            PlayDubbing();
            if (mDuration == 0 && mMediaPlayerController.Duration > 0)
            {
                mDuration = mMediaPlayerController.Duration;
                TotalTime.text = GetTime((int)mDuration);
            }
            if (mDuration > 0)
            {
                CurTime.text = GetTime((int)mMediaPlayerController.Seek);
                curPlaySecond = GetSecondTime((int)mMediaPlayerController.Seek);

                // Setting the slider from code also raises onValueChanged. ValueChange ignores
                // that call unless the slider is being touched.
                Process.value = mMediaPlayerController.Seek / mDuration;

                
                // The end is taken at 99% because the seek position may not exactly reach the
                // duration.
                if (Process.value >= 0.99f)
                {

                    Play.gameObject.SetActive(true);
                    Pause.gameObject.SetActive(false);
                    UIDemoPlayVideo.StopVideo();
                    isStop = true;
                }
            }
        }

	}
    // 点击播放按钮
    public void OnClickPlay()
    {
        Debug.Log("OnClickPlay");
        if (isStop)
        {
            // This passes the same controller back in to reset the labels, the slider and the
            // cached duration.
            SetMediaPlayerController(this.mMediaPlayerController);
            curPlayLocalDubbingIndex = 0;
            Singleton<UIDemo_DubbingListMode>.Instance.IsPlayDubbingAudio = true;
            isStop = false;
        }

        Play.gameObject.SetActive(false);
        Pause.gameObject.SetActive(true);
        if (mMediaPlayerController != null)
        {
			mMediaPlayerController.Play();
        }
    }

    // 点击暂停播放按钮
    public void OnClickPause()
    {
        Debug.Log("OnClickPause");
        Play.gameObject.SetActive(true);
        Pause.gameObject.SetActive(false);
        if (mMediaPlayerController != null)
        {
			mMediaPlayerController.Pause();
        }
    }

    public void ValueChange(float pro)
    {
        // Without this check, every Update write to the slider would seek the player to its own
        // position.
        if(touchView.IsPress)
        {
            mMediaPlayerController.Seek = mMediaPlayerController.Duration * pro;
        }
        else
        {
        }
    }
    private void OnClickScale()
    {
        // Each press flips between the normal and the stretched layout.
        IsScale = !IsScale;

        if(!IsScale)
        {
            InitRawImg();
        }
        else
        {
            ScaleRawImg();
        }
    }

    private void OnDisable()
    {
        // Leaving the view always restores the normal layout and clears both dubbing flags, so the
        // Update polling stops until a caller sets the flag again.
        IsScale = false;
        InitRawImg();
        if (Singleton<UIDemo_DubbingListMode>.Instance.IsPlayDubbingAudio)
        {
            Singleton<UIDemo_DubbingListMode>.Instance.IsPlayDubbingAudio = false;
        }
        if(Singleton<UIDemo_DubbingListMode>.Instance.IsPlayServerDubbingAudio)
        {
            Singleton<UIDemo_DubbingListMode>.Instance.IsPlayServerDubbingAudio = false;
        }
    }

    void EventCallback(bool b)
    {
        // On true the player seeks to the slider's position and pauses; on false playback resumes
        // through OnClickPlay.
        if(b)
        {
            mMediaPlayerController.Seek = mMediaPlayerController.Duration * Process.value;
            Debug.Log("1");
            OnClickPause();
        }
        else
        {
            Debug.Log("2");
            OnClickPlay();
        }
    }

    string GetTime(int time)
    {
        int hour = time / 3600;
        int minute = (time - hour * 3600) / 60;
        int second = time - hour * 3600 - minute * 60;
        // Seconds are not padded, so 125 becomes "2'5''".
        return minute + "'" + second +"''";
    }
    int GetSecondTime(int time)
    {
        int hour = time / 3600;
        int minute = (time - hour * 3600) / 60;
        int second = time - hour * 3600 - minute * 60;
        return minute * 60 + second;
    }

    public void SetLocalFileName(string name)
    {
        curPlayLocalDubbingIndex = 0;
        playLocalDubbingFileName = name;
    }
    public void SetServerPlayInfo()
    {
        // Turning the flag on and clearing the cached duration lets Update start polling and read
        // the new duration.
        Singleton<UIDemo_DubbingListMode>.Instance.IsPlayDubbingAudio = true;
        mDuration = 0;
        curPlayLocalDubbingIndex = 0;
    }
    private void PlayDubbing()
    {
    }
    private string GetAudioLocalUrl(int name)
    {
        string path = Path.Combine(FileManager.DubbingMp3Path, string.Format("{0}/{1}", playLocalDubbingFileName, name + ".mp3"));
        Debug.Log("开始播放本地配音名称=" + name + ".mp3");
        Debug.Log("本地音频地址=" + path);
        if(!path.StartsWith(GlobalVars.LOCAL_FILE_STARTWITH))
        {
            path = GlobalVars.LOCAL_FILE_STARTWITH + path;
        }
        return path;
    }
    private void PlayServerDubbing()
    {
        if (curPlayLocalDubbingIndex < Singleton<UIDemo_Model>.Instance.DubbingListInfoArray.Count
            && curPlaySecond == Singleton<UIDemo_Model>.Instance.DubbingListInfoArray[curPlayLocalDubbingIndex].Value<JObject>()["section_start"].Value<int>())
        {
            SingletonMonoBehaviour<AudioManager>.Instance.ServerAudio(Singleton<UIDemo_Model>.Instance.DubbingListInfoArray[curPlayLocalDubbingIndex].Value<JObject>()["section_dubbing"].Value<string>(), null, false);
            curPlayLocalDubbingIndex++;
        }
    }
}
