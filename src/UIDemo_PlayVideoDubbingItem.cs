/*
 * Drives one row of a dubbing list. SetInfo fills the row from a JSON section record and adds its
 * start time to a shared list. Tapping the voice button plays the section's server audio, then the
 * local "start01" clip, then after half a second records against the section's English text while
 * Update moves the slider. The recognizer's callback ends the recording, shows the score and
 * records progress in UIDemo_Model. IsClickDubbing and IsStartDubbing gate these steps, and
 * OnDisable resets them along with the visuals.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using Newtonsoft.Json.Linq;
using DG.Tweening;

public class UIDemo_PlayVideoDubbingItem : MonoBehaviour
{
    /// <summary>
    /// 上层PlayVideoUI面板脚本
    /// </summary>
    private UIDemo_PlayVideo UIDemoPlayVideo;
    /// <summary>
    /// 留声进度文本
    /// </summary>
    private Text CurAudioPro;
    /// <summary>
    /// 配音文字描述
    /// </summary>
    private Text Desc;
    /// <summary>
    /// 配音进度
    /// </summary>
    private Slider Slider;
    /// <summary>
    /// 配音时间
    /// </summary>
    private Text SliderTime;
    /// <summary>
    /// 播放配音按钮
    /// </summary>
    private Button Play;
    /// <summary>
    /// 暂停配音按钮
    /// </summary>
    private Button Pause;
    /// <summary>
    /// 配音按钮
    /// </summary>
    private Button Voice;
    /// <summary>
    /// 配音时的动画
    /// </summary>
    private GameObject VoiceIcon;
    /// <summary>
    /// 配音进度文本
    /// </summary>
    private Text SliderText;
    /// <summary>
    /// 配音分数
    /// </summary>
    private Text Score;
    /// <summary>
    /// 是否初始化了
    /// </summary>
    private bool IsInit;
    /// <summary>
    /// 配音音频地址
    /// </summary>
    private string AudioURL;
    /// <summary>
    /// 当前配音时间
    /// </summary>
    private float AuidoTime;
    /// <summary>
    /// 是否开始配音
    /// </summary>
    private bool IsStartDubbing;
    /// <summary>
    /// 配音Slider进度百分比
    /// </summary>
    private float CurSliderPro;
    /// <summary>
    /// 当前列表的滑动框架
    /// </summary>
    private ScrollRect CurScrollRect;
    /// <summary>
    /// 配音开始时间
    /// </summary>
    private float DubbingStartTime;
    /// <summary>
    /// 配音判断的文本
    /// </summary>
    private string CurAnswer;
    /// <summary>
    /// 当前配音文件的第几个
    /// </summary>
    private int CurNum;
    /// <summary>
    /// 配音文件总个数
    /// </summary>
    private int TotalNum;
    /// <summary>
    /// 是否可以点击配音按钮
    /// </summary>
    private bool IsClickDubbing = true;


    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        // The lookups and AddListener calls run only once, so a row that gets SetInfo again does
        // not stack extra listeners that would fire a handler several times per click.
        if (!IsInit)
        {
            CurAudioPro = transform.Find("CurAudioPro").GetComponent<Text>();
            Desc = transform.FindChild("Desc").GetComponent<Text>();
            Slider = transform.FindChild("Slider").GetComponent<Slider>();
            SliderTime = Slider.transform.Find("num").GetComponent<Text>();
            Play = transform.Find("Play").GetComponent<Button>();
            Pause = Play.transform.Find("Pause").GetComponent<Button>();
            Voice = transform.Find("Voice").GetComponent<Button>();
            VoiceIcon = Voice.transform.Find("State").gameObject;
            // SliderText finds the same "num" child as SliderTime, so both fields write to one
            // label.
            SliderText = Slider.transform.Find("num").GetComponent<Text>();
            Score = transform.Find("Score").GetComponent<Text>();
            Play.onClick.AddListener(OnClickPlay);
            Pause.onClick.AddListener(OnClickPause);
            Voice.onClick.AddListener(OnClickVoice);
            IsInit = true;
        }
    }

    /// <summary>
    /// 设置配音Item信息
    /// </summary>
    /// <param name="info"></param>
    public void SetInfo(JObject info,ScrollRect scrollRect,UIDemo_PlayVideo playvideoUI)
    {
        Init();
        CurScrollRect = scrollRect;
        UIDemoPlayVideo = playvideoUI;
        // section_no is both the shown position and the file name used by GetAudioLocalUrl; for
        // example, 3 of 10 shows "3/10" and looks for 3.mp3.
        CurNum = (int)info["section_no"];
        TotalNum = (int)info["section_total"];
        CurAudioPro.text = (string)info["section_no"] + "/" + (string)info["section_total"];
        CurAnswer = (string)info["section_text_en"];
        Desc.text = (string)info["section_text_en"] + "\n" + (string)info["section_text_cn"];
        AuidoTime = (float)info["section_duration"];
        SliderTime.text = AuidoTime.ToString() + "s";
        AudioURL = (string)info["section_orign_sound"];
        // 添加 开始配音故事节点
        if (!Singleton<UIDemo_DubbingListMode>.Instance.DubbingStartPlayTimeList.Contains((float)info["section_start"]))
        {
            Singleton<UIDemo_DubbingListMode>.Instance.DubbingStartPlayTimeList.Add((float)info["section_start"]);
        }
        // An existing recording marks the row as done: full slider, play button shown, pause
        // hidden.
        if (FileManager.FileExists(GetAudioLocalUrl(CurNum)))
        {
            Slider.value = 1;
            Play.gameObject.SetActive(true);
            Pause.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 关闭的时候
    /// </summary>
    private void OnDisable()
    {
        // Slider is null until Init has run, so a row that never received SetInfo has no UI
        // references to reset.
        if (Slider != null)
        {
            Slider.value = 0;
            Play.gameObject.SetActive(false);
            Pause.gameObject.SetActive(false);
            VoiceIcon.SetActive(false);
            Score.text = string.Empty;
        }
        IsStartDubbing = false;
        // A hidden row can't start its wait, so its voice button is freed here.
        IsClickDubbing = true;
    }

    /// <summary>
    /// 开始配音更新Slider
    /// </summary>
    private void Update()
    {
        if (IsStartDubbing)
        {
            // CurSliderPro is 1 / AuidoTime, so for a 4 s section the value reaches 0.5 after 2 s
            // of real time and 1 at 4 s.
            Slider.value = CurSliderPro * (Time.realtimeSinceStartup - DubbingStartTime);
            if (Slider.value >= 1)
            {
                Slider.value = 1;
                // This ends the recording on time; if the recognizer's callback arrives later, it
                // calls EndDubbing again.
                EndDubbing();
                IsStartDubbing = false;
            }
        }
    }

    /// <summary>
    /// 点击播放配音按钮
    /// </summary>
    private void OnClickPlay()
    {
        RecognizeVoice.Instance.GetAudioPermission();
        Pause.gameObject.SetActive(true);
        if (!FileManager.FileExists(GetAudioLocalUrl(CurNum)))
        {
            return;
        }
        else
        {
            string tempName = GetAudioLocalUrl(CurNum);
            // The mp3 path and this object's name are joined with ':' into the single string
            // StartPlay receives.
            string tempUrl = tempName+":"+transform.name;
            RecognizeVoice.Instance.StartPlay(tempUrl); 
        }
    }

    public void PlayAudioCallBack()
    {
        Pause.gameObject.SetActive(false);
    }

    private void PlayAudioEnd()
    {
        Pause.gameObject.SetActive(false);
    }

    /// <summary>
    /// 点击暂停配音按钮
    /// </summary>
    private void OnClickPause()
    {
        Pause.gameObject.SetActive(false);
        // With a saved recording, the recognizer's playback is stopped; otherwise AudioManager's
        // current audio is stopped.
        if (FileManager.FileExists(GetAudioLocalUrl(CurNum)))
        {
            RecognizeVoice.Instance.StopPlay();
        }
        else
        {
            SingletonMonoBehaviour<AudioManager>.Instance.StopAudio();
        }
    }

    /// <summary>
    /// 点击配音按钮
    /// </summary>
    private void OnClickVoice()
    {
        // The model flag is set even when the tap is then rejected.
        Singleton<UIDemo_Model>.Instance.IsNeedAuido = true;
        // Blocks a second tap while the reference audio and prompt are still playing; reset in
        // WaitTime, or when the row is hidden.
        if (!IsClickDubbing)
        {
            return;
        }
        IsClickDubbing = false;
        // This starts the chain AudioEnd → PromptAudioEnd → WaitTime, which is what finally begins
        // recording.
        SingletonMonoBehaviour<AudioManager>.Instance.ServerAudio(AudioURL,AudioEnd,true);
    }

    /// <summary>
    /// 服务器语言结束回调
    /// </summary>
    private void AudioEnd()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.LocalAudioCallBack("start01",PromptAudioEnd);
    }

    /// <summary>
    /// 本地语言结束回调
    /// </summary>
    private void PromptAudioEnd()
    {
        StartCoroutine(WaitTime());
    }

    private IEnumerator WaitTime()
    {
        // There is a half-second gap after the prompt clip before recording starts.
        yield return new WaitForSeconds(0.5f);
        IsClickDubbing = true;
        VoiceIcon.SetActive(true);
        CurSliderPro = 1 / AuidoTime;
        // The flag is set before StartDubbing stamps DubbingStartTime; both happen in the same
        // frame, so Update's first step measures from that stamp.
        IsStartDubbing = true;
        StartDubbing();
    }

    /// <summary>
    /// 开始配音
    /// </summary>
    private void StartDubbing()
    {
        // The recognizer is a shared instance, so only the row that started last receives results.
        RecognizeVoice.Instance.callback = null;
        RecognizeVoice.Instance.callback = OnCallback;
        Debug.Log("配音开始");
        DubbingStartTime = Time.realtimeSinceStartup;
        // Scrolling is locked while recording and unlocked in EndDubbing.
        CurScrollRect.enabled = false;
        // CurAnswer, the section's English text, is passed as the text to judge against.
        RecognizeVoice.Instance.StarRecord(2, CurAnswer, 1f);
    }

    private void EndDubbing()
    {
        Debug.Log("配音结束");
        Pause.gameObject.SetActive(false);
        VoiceIcon.SetActive(false);
        CurScrollRect.enabled = true;
        RecognizeVoice.Instance.StopRrecord();
    }

    private void GetScore(string score)
    {
        Debug.Log("获取评分");
        SingletonMonoBehaviour<AudioManager>.Instance.LocalAudio("score",false);
        Score.text = score;
        Play.gameObject.SetActive(true);
    }
    public void OnCallback(int status, string str)
    {
        Debug.Log("录音结果回调：" + str);
        EndDubbing();

		// Only status 0 is handled as a result; any other status just ends the recording.
		if (status == 0)
        {
			RecognizeVoice.Instance.GetAudioPermission();
			IsStartDubbing = false;
            GetScore(str);
            // The reply must parse as an integer. Only a score above 0 marks the section done, but
            // every score, including 0, is stored.
            if(int.Parse(str)>0)
            {
                Singleton<UIDemo_Model>.Instance.AddDubbingInfoDic(Singleton<UIDemo_Model>.Instance.CurVideoId,CurNum);
            }
            Singleton<UIDemo_Model>.Instance.AddDubbingScoreDic(CurNum, int.Parse(str));
            Debug.Log("已经完成=="+ CurNum);
            Debug.Log("是否全部完成=="+ Singleton<UIDemo_Model>.Instance.DubbingIsAllComplte(Singleton<UIDemo_Model>.Instance.CurVideoId,TotalNum));
            // 动画完成之后更新背景图
            if (Singleton<UIDemo_Model>.Instance.DubbingIsAllComplte(Singleton<UIDemo_Model>.Instance.CurVideoId,TotalNum))
            {
                UIDemoPlayVideo.DubbingAllComplete();
            }

            // The recording name is "videoId_sectionNo"; for example, video 12, section 3 gives
            // "12_3".
            string tempname = Singleton<UIDemo_Model>.Instance.CurVideoId + "_" + CurNum;

            //录音文件命名处理
            RecognizeVoice.Instance.GetAudioName(tempname);

            if (FileManager.GetFileNamesFromDirectory(GetFolderUrl()).Count == TotalNum)
            {

            }

        }  
    }

   private string GetFolderUrl()
    {
        // Each video's recordings sit in a subfolder named by CurVideoId.
        string folderUrl = Path.Combine(FileManager.DubbingMp3Path, string.Format("{0}", Singleton<UIDemo_Model>.Instance.CurVideoId ));
        return folderUrl;
    }

    /// <summary>
    /// 获取音频在手机本地的地址
    /// </summary>
    /// <returns></returns>
    private string GetAudioLocalUrl(int name)
    {
        // The path is built from the model's current video at call time; for example, video 12 and
        // section 3 give DubbingMp3Path combined with "12/3.mp3".
        string localUrl = Path.Combine(FileManager.DubbingMp3Path, string.Format("{0}/{1}",Singleton<UIDemo_Model>.Instance.CurVideoId, name+".mp3"));
        return localUrl;
    }
}
