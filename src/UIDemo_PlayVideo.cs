/*
 * Runs a video screen for a dubbing feature: it shows a video's name, description and stars, lists
 * the lines to dub, runs a timed generation progress bar, and shares the finished result. OnEnable
 * picks one of two entry paths from the shared UIDemo_Model. A fresh entry asks the server for the
 * video info and plays its URL. An entry from the works list loads the stored URL and score and
 * jumps straight to panel 3. ShowObjStateUI switches between three panels and resets the progress
 * bar each time, while Init creates the player once and Update both starts Android playback after
 * permissions and advances the progress bar.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using BookReader.PlayVideo;

public class UIDemo_PlayVideo : MonoBehaviour
{
   
    /// <summary>
    /// Created in InitPlayer and handed to UIDemoVideoInfo before each play, so the info panel's
    /// controls act on this screen's player.
    /// </summary>
    VideoPlayerController mPlayerController;
    private UIDemo_VideoInfo UIDemoVideoInfo;
    public GameObject VideoInfo;
    private GameObject videoObject;
    public RawImage rawImage;
    public Button debbing;//配音
    public Text name;
    public GameObject star;
    public Text desc;
    /// <summary>
    /// The URL that Init and Update pass to PlayVideo. It is set from the server's video_url in
    /// GetInfo, from the model on a works-list entry, or to NoAudioURL when the progress bar
    /// finishes.
    /// </summary>
    public string CurURL;
    public string HaveAudioURL;
    public string NoAudioURL;

    public GameObject Obj;
    /// <summary>
    /// Obj1, Obj2 and Obj3 are the panels for ShowObjStateUI states 1, 2 and 3; after a call with
    /// one of those numbers exactly one of them is active.
    /// </summary>
    public GameObject Obj1;
    public GameObject Obj2;
    public GameObject Obj3;  

    public GameObject PromptObj;//提示层
    public Button PromptContinue;
    public Button PromptSave;
    public Button PromptDelete;

    public Button LookDubbing;//查看报告
    public GameObject LookDubbingState;
    public Text LastScore;
    public Button SaveLocal;//保存本地
    public Button Share;//分享
    public Button ShareFriend;
    public Button ShareFriendCycle;
    public GameObject ShareBG;
    public Button ShareBGClose;
    public Button Return;//返回

    public Text DubbingName;//名称
    public GameObject DubbingStar;//星级
    public Button DubbingReturn;//返回

    public  ScrollRect scrollRect;//滚动框
    public GameObject DubbingContent;//内容父类体
    private RectTransform DubbingContentRect;
    public Text Rank;//排名
    public GameObject DubbingDesc;

    /// <summary>
    /// Length in seconds of the progress bar run by Update. With 10, the bar shows half full after
    /// 5 seconds.
    /// </summary>
    private float ProcessTime = 10;
    public GameObject ProcessBG;
    public GameObject ProcessBGBG;
    public Image Process;
    public Text ProcessNum;
    public GameObject TouristPrompt;
    /// <summary>
    /// Star count read from video_rank in GetInfo, reused when entering the dubbing panel and when
    /// returning from it.
    /// </summary>
    private int curLevelStar;

    /// <summary>
    /// Set by the Android permission callback once every requested permission is granted; Update
    /// clears it and starts playback.
    /// </summary>
    private bool AndroidPermissionsSuccess;
    /// <summary>
    /// Guards InitPlayer so only one VoidVideoPlayer component is added to the raw image; nothing
    /// resets it, so it stays true across disable and enable.
    /// </summary>
    private bool IsInitVideo;
    private bool IsLocalHaveDubbing;
    /// <summary>
    /// Last line list returned by the server, kept so OnClickSaveLocal can rebuild the rows without
    /// a new request. It stays null until DubbingCallBack receives errorcode 0.
    /// </summary>
    private JArray CurDubbingJArray;

    /// <summary>
    /// When true, the next ShowObjStateUI(2) hides the dubbing return button and enables the report
    /// button, then clears the flag so it affects one switch only.
    /// </summary>
    private bool IsReDubbing;

    public GameObject ResgisterObj;

    /// <summary>
    /// While true, Update advances StartProcessTime; only ShowObjStateUI(3) on a fresh entry turns
    /// it on.
    /// </summary>
    private bool IsUpdateProcess;//是否更新生成进度条
    private float StartProcessTime;//开始生成的时间

    /// <summary>
    /// Chooses the share target in ZIPSaveCallBack (0 friend, 1 moments). It is set before the
    /// upload request so the later callback reads the right value.
    /// </summary>
    private int ShareNum;//分享个数

    /// <summary>
    /// Awake runs before the first OnEnable, so the cached UIDemoVideoInfo and listeners are ready
    /// when OnEnable calls into them. SetUIDemoPlayVideo gives the info panel a reference back to
    /// this screen.
    /// </summary>
    private void Awake()
    {
        UIDemoVideoInfo = VideoInfo.GetComponent<UIDemo_VideoInfo>();
        UIDemoVideoInfo.SetUIDemoPlayVideo(this);
        videoObject = rawImage.gameObject;
        DubbingContentRect = DubbingContent.GetComponent<RectTransform>();       
        debbing.onClick.AddListener(OnClickDebbing);//配音
        LookDubbing.onClick.AddListener(OnClickLookDubbing);//查看报告
        SaveLocal.onClick.AddListener(OnClickSaveLocal);//保存本地
        Share.onClick.AddListener(OnClickShare);//分享
        ShareFriend.onClick.AddListener(OnClickShareFriend);//分享给好友      
        ShareFriendCycle.onClick.AddListener(OnClickShareFriendCycle);//分享给朋友圈      
        Return.onClick.AddListener(OnClickReturn);//返回
        DubbingReturn.onClick.AddListener(OnClickDubbingReturn);//配音界面的返回
        PromptContinue.onClick.AddListener(OnClickPromptContinue);
        PromptSave.onClick.AddListener(OnClickPromptSave);
        PromptDelete.onClick.AddListener(OnClickPromptDelete);
        ShareBGClose.onClick.AddListener(OnClickShareBGClose);
    }

    private void OnEnable()
    {
        if (Singleton<UIDemo_Model>.Instance.UserIsDubbing)//用户配音进入
        {
            debbing.gameObject.SetActive(true);
            DubbingDesc.SetActive(false);
            SaveLocal.gameObject.SetActive(true);
            // Share sits at x = 133 when SaveLocal is shown beside it and is centred at x = 0 when
            // it is shown alone.
            Share.transform.localPosition = new Vector3(133, Share.transform.localPosition.y, Share.transform.localPosition.z);
            
        }
        else
        {
            debbing.gameObject.SetActive(false);
            DubbingDesc.SetActive(true);
            SaveLocal.gameObject.SetActive(false);
            Share.transform.localPosition = new Vector3(0, Share.transform.localPosition.y, Share.transform.localPosition.z);
        }

        // This check runs after the one above and sets SaveLocal and Share again, so the entry
        // path decides their final layout.
        if (!Singleton<UIDemo_Model>.Instance.IsDubbingListEnter)//是否是从作品列表点击进入
        {
            SaveLocal.gameObject.SetActive(true);
            PromptObj.SetActive(false);
            // GetInfo fills the texts and starts playback when the response arrives; the report
            // button stays disabled until DubbingAllComplete.
            SingletonMonoBehaviour<NetManager>.Instance.getVideoToServer(Singleton<UIDemo_Model>.Instance.CurVideoId, GetInfo);
            ShowSaveShareState(true);
            LookDubbingState.SetActive(true);//查看报告状态
            LookDubbing.interactable = false;
            SaveLocal.gameObject.SetActive(true);
            Share.transform.localPosition = new Vector3(133, Share.transform.localPosition.y, Share.transform.localPosition.z);
        }
        else//从配音海报进入该界面
        {
            SaveLocal.gameObject.SetActive(false);
            CurURL = Singleton<UIDemo_Model>.Instance.DubbingListEnterURL;
            // With IsDubbingListEnter true, panel 3 keeps the progress bar hidden and stopped, so
            // Update never swaps CurURL on this path.
            ShowObjStateUI(3);//进入生成界面 
            LastScore.text = Singleton<UIDemo_Model>.Instance.DubbingListScore;
            GetStarInfo(Singleton<UIDemo_Model>.Instance.CurLevel);
            SaveLocal.gameObject.SetActive(false);
            Share.transform.localPosition = new Vector3(0, Share.transform.localPosition.y, Share.transform.localPosition.z);

            // Plays the stored server dubbing. The pause and play pair resets the info panel's
            // play state after Init has started the video.
            Singleton<UIDemo_DubbingListMode>.Instance.IsPlayServerDubbingAudio = true;
            UIDemoVideoInfo.SetServerPlayInfo();
            Init();
            UIDemoVideoInfo.OnClickPause();
            UIDemoVideoInfo.OnClickPlay();
        }
    }

    /// <summary>
    /// 切换显示的UI
    /// </summary>
    /// <param name="num"></param>
    public void ShowObjStateUI(int num)
    {
        if(num == 1)
        {
            Obj1.SetActive(true);
            Obj2.SetActive(false);
            Obj3.SetActive(false);
            VideoInfo.SetActive(true);
            // DestroyVideo clears the raw image texture and stops the player before the info panel
            // is shown again.
            DestroyVideo();

            Process.fillAmount = 0;
            ProcessNum.text = "0%";
            ProcessBG.SetActive(false);
            ProcessBGBG.SetActive(false);
            IsUpdateProcess = false;
        }
        else if(num == 2)
        {
            Obj1.SetActive(false);
            Obj2.SetActive(true);
            Obj3.SetActive(false);
            VideoInfo.SetActive(false);
            if (IsReDubbing)
            {
                DubbingReturn.gameObject.SetActive(false);
                LookDubbingState.SetActive(false);//查看报告状态
                LookDubbing.interactable = true;
                IsReDubbing = false;
            }
            else
            {
                LookDubbingState.SetActive(true);//查看报告状态
                LookDubbing.interactable = false;
                DubbingReturn.gameObject.SetActive(true);
            }
            Process.fillAmount = 0;
            ProcessNum.text = "0%";
            ProcessBG.SetActive(false);
            ProcessBGBG.SetActive(false);
            IsUpdateProcess = false;
        }
        else if (num == 3)
        {         
            Obj1.SetActive(false);
            Obj2.SetActive(false);
            Obj3.SetActive(true);
            VideoInfo.SetActive(true);
            DestroyVideo();

            Process.fillAmount = 0;
            ProcessNum.text = "0%";
            // The timed bar runs only on a fresh entry; a works-list entry already has a finished
            // URL to play.
            if (!Singleton<UIDemo_Model>.Instance.IsDubbingListEnter)
            {
                ProcessBG.SetActive(true);
                ProcessBGBG.SetActive(true);
                IsUpdateProcess = true;
            }
            else
            {
                ProcessBG.SetActive(false);
                ProcessBGBG.SetActive(false);
                IsUpdateProcess = false;
            }           
            // The timer restarts at zero on every switch to panel 3, so reopening the report waits
            // the full ProcessTime again.
            StartProcessTime = 0;
            DubbingAudioManager.Instance.BuildZip(this);
        }
    }

    /// <summary>
    /// Only errorcode 0 updates the screen. Any other code leaves the texts and CurURL unchanged
    /// and starts no playback.
    /// </summary>
    private void GetInfo(string str)
    {
        JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str);//转换数据
        if (json["errorcode"].Value<int>() == 0)
        {
            name.text = json["data"]["video_name_cn"].Value<string>();
            DubbingName.text = name.text;
            desc.text = json["data"]["video_desc"].Value<string>();
            HaveAudioURL = json["data"]["video_url"].Value<string>();
            curLevelStar = json["data"]["video_rank"].Value<int>();
            CurURL = HaveAudioURL;
            GetStarInfo(curLevelStar);
            GetDubbingStar(curLevelStar);
            Singleton<UIDemo_DubbingListMode>.Instance.IsPlayDubbingAudio = true;
            Init();                  
        }
    }

    //视频的体现的水平
    private void GetStarInfo(int num)
    {
        // Calls SetInfo on the first num children of star with their index, e.g. num 3 calls
        // children 0, 1 and 2. Children past num are not touched.
        for(int i = 0; i < num; i++)
        {
            Transform obj = star.transform.GetChild(i);
            UIDemo_PlayVideoItem item = obj.GetComponent<UIDemo_PlayVideoItem>();
            item.SetInfo(i);
        }
    }

    //配音界面的体现的水平
    private void GetDubbingStar(int num)
    {
        // Does the same as GetStarInfo on the star row of the dubbing panel.
        for (int i = 0; i < num; i++)
        {
            Transform obj = DubbingStar.transform.GetChild(i);
            UIDemo_PlayVideoItem item = obj.GetComponent<UIDemo_PlayVideoItem>();
            item.SetInfo(i);
        }
    }

    /// <summary>
    /// The order matters: scores are cleared, the video is stopped, old rows are hidden, the line
    /// list is requested, and only then does panel 2 open.
    /// </summary>
    private void OnClickDebbing()
    {
        // Line scores are kept only for the video whose lines were dubbed in this session.
        if (!Singleton<UIDemo_Model>.Instance.IsDubbing(Singleton<UIDemo_Model>.Instance.CurVideoId))
        {
            Singleton<UIDemo_Model>.Instance.DubbingScoreDic.Clear();
        }
        DestroyVideo();
        InitDubbingContent();
        SingletonMonoBehaviour<NetManager>.Instance.getVideoDubbingToServer(Singleton<UIDemo_Model>.Instance.CurVideoId, DubbingCallBack);
        ShowObjStateUI(2);
        GetDubbingStar(curLevelStar);
    }

    private void DubbingCallBack(string str)
    {
        // An empty response is answered by sending the same request again with this callback.
        if (string.IsNullOrEmpty(str))
        {
            SingletonMonoBehaviour<NetManager>.Instance.getVideoDubbingToServer(Singleton<UIDemo_Model>.Instance.CurVideoId, DubbingCallBack);
            return;
        }
        Debug.Log("准备配音视频列表数据=" + str);
        JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str);//转换数据
        if (json["errorcode"].Value<int>() == 0)
        {
            // The array is cached before rows are built so OnClickSaveLocal can reuse it.
            CurDubbingJArray = json["data"].Value<JArray>();
            ShowDubbingContent(CurDubbingJArray);
        }
    }

    /// <summary>
    /// When the model asks for audio, RecognizeVoice.NeedAudioPath runs before panel 3 opens. The
    /// last score is then shown and sent with the rank request.
    /// </summary>
    private void OnClickLookDubbing()
    {
        //查看报告只有生成的那个界面可见
        //生成界面中该按钮只有在所有的页面配置完成之后才能点击
        if (Singleton<UIDemo_Model>.Instance.IsNeedAuido)
        {
            Debug.Log("1======");
            RecognizeVoice.Instance.NeedAudioPath();
            Debug.Log("2======");
        }
        ShowObjStateUI(3);
        Debug.Log("3======");
        LastScore.text = Singleton<UIDemo_Model>.Instance.GetDubbingLastScore().ToString();
        SingletonMonoBehaviour<NetManager>.Instance.getRankToServer(Singleton<UIDemo_Model>.Instance.CurVideoId, Singleton<UIDemo_Model>.Instance.GetDubbingLastScore().ToString(), RankCall);
    }

    private void RankCall(string s)
    {
        Debug.Log("排名数据=：" + s);
        JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(s);//转换数据
        if (json["errorcode"].Value<int>() == 0)
        {
            
        }
    }

    /// <summary>
    /// Pauses playback and goes back to the dubbing list, rebuilt from the cached array.
    /// </summary>
    private void OnClickSaveLocal()
    {
        UIDemoVideoInfo.OnClickPause();
        ShowObjStateUI(2);   
        ShowDubbingContent(CurDubbingJArray);
    }

    /// <summary>
    /// Logged-in users get the share panel. Tourists see a prompt for two seconds and are then sent
    /// to registration.
    /// </summary>
    private void OnClickShare()
    {
        if(!Singleton<UIDemo_Model>.Instance.IsTouristLogin)
            ShareBG.SetActive(true);
        else
        {
            TouristPrompt.SetActive(true);
            StartCoroutine(WaitTouristPrompt());
        }
    }

    /// <summary>
    /// Deactivating this object triggers OnDisable, which resets the screen to panel 1.
    /// </summary>
    private IEnumerator WaitTouristPrompt()
    {
        yield return new WaitForSeconds(2.0f);
        gameObject.SetActive(false);
        TouristPrompt.SetActive(false);
        ResgisterObj.SetActive(true);
    }

    //分享微信朋友圈
    private void OnClickWXCricle(string url)
    {
        //分享至朋友圈
        SingletonMonoBehaviour<OpenSDKController>.Instance.DubbingShare(1, url, "星语动画配音分享", "这是我的星语直营校亲子配音大赛参赛作品,都来为我加油吧！","http://media.example/video/8/cover_small.jpg");
    }

    //分享微信朋友
    private void OnClickWXFriend(string url)
    {
        //分享至好友
        SingletonMonoBehaviour<OpenSDKController>.Instance.DubbingShare(3, url, "星语动画配音分享", "这是我的星语直营校亲子配音大赛参赛作品,都来为我加油吧！", "http://media.example/video/8/cover_small.jpg");      
    }

    /// <summary>
    /// ShareNum is set to 0 before the upload so ZIPSaveCallBack picks the friend target. A fresh
    /// entry uploads the dubbing with its last score and shares the returned URL. A works-list
    /// entry shares the model's shareh5url directly.
    /// </summary>
    private void OnClickShareFriend()
    {
        ShareNum = 0;
        UIDemo_Manager.Instance.EnterMain();
        ShareBG.SetActive(false);
        if (!Singleton<UIDemo_Model>.Instance.IsDubbingListEnter)//是否是从作品列表点击进入
        {
            SingletonMonoBehaviour<NetManager>.Instance.getVideoDubbingUploadToServer(Singleton<UIDemo_Model>.Instance.CurVideoId,
                Singleton<UIDemo_Model>.Instance.GetDubbingLastScore().ToString(), ZIPSaveCallBack);
        }
        else
        {
            OnClickWXFriend(Singleton<UIDemo_Model>.Instance.shareh5url);
        }
    }

    /// <summary>
    /// On errorcode 0 the data field is the share URL. ShareNum 0 shares to a friend and 1 to
    /// moments; any other value shares nothing.
    /// </summary>
    private void ZIPSaveCallBack(string str)
    {
        Debug.Log("ZIP上传信息=" + str);
        JObject json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str);//转换数据
        if (json["errorcode"].Value<int>() == 0)
        {
            string url = json["data"].Value<string>();
            if (ShareNum == 0)
            {
                Debug.Log("分享微信朋友");
                OnClickWXFriend(url);
            }
            else if (ShareNum == 1)
            {
                Debug.Log("分享微信朋友圈");
                OnClickWXCricle(url);
            }
        }
    }

    /// <summary>
    /// Mirrors OnClickShareFriend with ShareNum 1, so the upload result or the stored URL goes to
    /// moments.
    /// </summary>
    private void OnClickShareFriendCycle()
    {
        ShareNum = 1;
        UIDemo_Manager.Instance.EnterMain();
        ShareBG.SetActive(false);
        if (!Singleton<UIDemo_Model>.Instance.IsDubbingListEnter)//是否是从作品列表点击进入
        {
            SingletonMonoBehaviour<NetManager>.Instance.getVideoDubbingUploadToServer(Singleton<UIDemo_Model>.Instance.CurVideoId,
                Singleton<UIDemo_Model>.Instance.GetDubbingLastScore().ToString(), ZIPSaveCallBack);
        }
        else
        {
            OnClickWXCricle(Singleton<UIDemo_Model>.Instance.shareh5url);
        }
    }

    /// <summary>
    /// A fresh entry hides this screen and shows the main screen. A works-list entry clears
    /// IsDubbingListEnter so the next OnEnable takes the fresh path, then opens the works screen.
    /// </summary>
    private void OnClickReturn()
    {
        ShareBG.SetActive(false);
        if (!Singleton<UIDemo_Model>.Instance.IsDubbingListEnter)//是否是从作品列表点击进入
        {
            gameObject.SetActive(false);
            UIDemo_Manager.Instance.ShowMain(true);
        }
        else
        {
            Singleton<UIDemo_Model>.Instance.IsDubbingListEnter = false;
            UIDemo_Manager.Instance.EnterWork();
        }
    }

    /// <summary>
    /// Only acts on a fresh entry. If the model reports dubbing in progress for the current video,
    /// the prompt is shown instead of leaving; otherwise panel 1 returns with its stars.
    /// </summary>
    private void OnClickDubbingReturn()
    {
        //这里要判断是否配音完毕了
        if (!Singleton<UIDemo_Model>.Instance.IsDubbingListEnter)
        {
            if (Singleton<UIDemo_Model>.Instance.IsDubbing(Singleton<UIDemo_Model>.Instance.CurVideoId))
            {
                DubbingNoAllComplete();//没有完全配音，则弹出提示框
            }
            else
            {
                ShowObjStateUI(1);
                VideoInfo.SetActive(true);
                GetStarInfo(curLevelStar);
            }
        }
    }

    private void OnClickPromptContinue()
    {
        PromptObj.SetActive(false);
    }

    /// <summary>
    /// Save and delete both only call EnterMain here; neither touches the local dubbing files in
    /// this class.
    /// </summary>
    private void OnClickPromptSave()
    {
        UIDemo_Manager.Instance.EnterMain();
    }

    private void OnClickPromptDelete()
    {
        UIDemo_Manager.Instance.EnterMain();
    }

    private void OnClickShareBGClose()
    {
        ShareBG.SetActive(false);
    }

    /// <summary>
    /// Rows are hidden, not destroyed, so ShowDubbingContent can reuse them by index.
    /// </summary>
    private void InitDubbingContent()
    {
        int count = DubbingContent.transform.childCount;//清空配音视频列表
        for (int i = 0; i < count; i++)
        {
            DubbingContent.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stops RecognizeVoice playback 0.2 seconds after the warm-up recording started in
    /// ShowDubbingContent.
    /// </summary>
    private IEnumerator waitTime()
    {       
        yield return new WaitForSeconds(0.2f);
        RecognizeVoice.Instance.StopPlay();
    }

    private void ShowDubbingContent(JArray info)
    {
        // The IsInit flag lives on the model, so this short warm-up recording runs once for the
        // model's lifetime, not once per list.
        if (!Singleton<UIDemo_Model>.Instance.IsInit)
        {
            RecognizeVoice.Instance.StarRecord(2, "hello", 1);
            StartCoroutine(waitTime());
            Singleton<UIDemo_Model>.Instance.IsInit = true;
        }
        Singleton<UIDemo_DubbingListMode>.Instance.DubbingStartPlayTimeList.Clear();
        // Content height is 341.3 per line so the scroll range matches the rows; for example, 5
        // lines give 1706.5.
        DubbingContentRect.sizeDelta = new Vector2(DubbingContentRect.sizeDelta.x, 341.3f * info.Count);
        int count = DubbingContent.transform.childCount;
        // There must be no more lines than preset rows. When the lines outnumber the rows, no row
        // is shown at all.
        if (info.Count <= count)
        {
            // Row i gets line i together with the scroll rect and this screen. Rows past
            // info.Count keep whatever active state they already had.
            for (int i = 0; i < info.Count; i++)
            {
                Transform obj = DubbingContent.transform.GetChild(i);
                UIDemo_PlayVideoDubbingItem item = obj.GetComponent<UIDemo_PlayVideoDubbingItem>();
                item.SetInfo(info[i].Value<JObject>(),scrollRect, this);
                obj.gameObject.SetActive(true);
            }

        }
        else
        {
            Debug.Log("配音列表数超出预设值范围！");
        }
        Debug.Log("本地配音文件==="+GetFolderUrl()+"数量："+ FileManager.GetFileNamesFromDirectory(GetFolderUrl()) + "====信息：" + info.Count);
        // Compares the number of files in the video's local folder with the number of lines. When
        // they are equal, for example 4 files and 4 lines, the report button is enabled. Only
        // counts are compared, not file names.
        if (FileManager.GetFileNamesFromDirectory(GetFolderUrl()).Count == info.Count)
        {
            IsLocalHaveDubbing = true;
            DubbingAllComplete();//如果本地下载的配音音频齐全，则显示查看报告的按钮            
        }
    }

    private string GetFolderUrl()
    {
        // The folder is DubbingMp3Path joined with the current video id, e.g. id 12 gives
        // DubbingMp3Path/12.
        string folderPath = Path.Combine(FileManager.DubbingMp3Path, string.Format("{0}", Singleton<UIDemo_Model>.Instance.CurVideoId));
        return folderPath;
    }

    private void DestroyVideo()
    {        
        rawImage.texture = null;
        StopVideo();
        VoidAR.GetInstance().helper.VideoPlayerExit();
    }

    /// <summary>
    /// Passes the generated file name to the info panel, flags dubbing audio playback, then plays
    /// it through Init with the same pause and play reset used elsewhere.
    /// </summary>
    private void OnCallBack(string fileName)
    {       
        Debug.Log("接受到视频生成回掉=" + fileName);
        UIDemoVideoInfo.SetLocalFileName(fileName);
        Singleton<UIDemo_DubbingListMode>.Instance.IsPlayDubbingAudio = true;
        Init();
        UIDemoVideoInfo.OnClickPause();
        UIDemoVideoInfo.OnClickPlay();
    }


    public void ShowSaveShareState(bool b)
    {
        SaveLocal.gameObject.SetActive(b);
        Share.gameObject.SetActive(b);
    }

    /// <summary>
    /// The first call creates the player; on Android, playback waits for CheckAndroidPermissions or
    /// Update. Later calls reuse the player and play CurURL at once.
    /// </summary>
    public void Init()
    {      
        if (!IsInitVideo)
        {
            IsInitVideo = true;
            // 获取视频播放控件
            videoObject = rawImage.gameObject;
            InitPlayer();

            if (Application.platform == RuntimePlatform.Android)
            {
                CheckAndroidPermissions();
            }
            else
            {
                UIDemoVideoInfo.SetMediaPlayerController(mPlayerController);
                PlayVideo(CurURL);
            }
            isinitvideo = true;
        }
        else
        {
            UIDemoVideoInfo.SetMediaPlayerController(mPlayerController);
            PlayVideo(CurURL);
        }
    }

    /// <summary>
    /// Switching to panel 1 on disable destroys the video and stops the progress timer, so a hidden
    /// screen keeps neither running.
    /// </summary>
    void OnDisable()
    {
        ShowObjStateUI(1);
    }

    private void DubbingNoAllComplete()
    {
        PromptObj.SetActive(true);
    }

    /// <summary>
    /// Public, so other classes can unlock the report button; it is also called when
    /// ShowDubbingContent finds every line's audio on disk.
    /// </summary>
    public void DubbingAllComplete()
    {
        LookDubbingState.SetActive(false);//查看报告状态
        LookDubbing.interactable = true;
        LookDubbing.gameObject.SetActive(true);       
    }

    bool isinitvideo = false;

    VoidVideoPlayer vPlayer;

    static Action<string> hj = null;

    /// <summary>
    /// Adds the player to the raw image object. READY leads to OnReady, which attaches the texture,
    /// and END leads to OnComplete.
    /// </summary>
    private void InitPlayer()
    {      
        vPlayer = videoObject.AddComponent<VoidVideoPlayer>();//给绘制视频开的图层添加视频组件
        vPlayer.playOnAwake = true;
        vPlayer.AddEventListener(VoidAREvent.READY, OnReady);
        vPlayer.AddEventListener(VoidAREvent.END, OnComplete);
        mPlayerController = new VideoPlayerController(vPlayer);
    }

    /// <summary>
    /// Needs vPlayer from InitPlayer, so it must run only after Init has created the player.
    /// </summary>
    public void PlayVideo(string url)
    {
        DebugLogManager.DebugInfo("video finalPath = " + url);
        vPlayer.url = url;//播放的视频
        UIDemoVideoInfo.PlayVideoStartState();
        vPlayer.Play();
    }

    //判断视频播放状态   准备
    void OnReady(VoidAREvent evt)
    {      
        // The texture is resized to the video's reported width and height before it is shown in
        // the raw image.
        Texture2D texture = vPlayer.texture;//给视频播放贴上一个视频类
        texture.Resize(vPlayer.videoWidth, vPlayer.videoHeight);
        OnPlay(texture);
    }

    /// <summary>
    /// Does nothing when there is no player or it is not playing, so DestroyVideo can run before
    /// Init has ever created one.
    /// </summary>
    public void StopVideo()
    {
        if (vPlayer != null && vPlayer.isPlaying)
        {
            DebugLogManager.DebugInfo("Video play end");
            UIDemoVideoInfo.PlayVideoEndState();
            vPlayer.Stop();            
        }
    }

    //播放视频结束
    private void OnComplete(VoidAREvent evt)
    {
        DebugLogManager.DebugInfo("Video play end");
        UIDemoVideoInfo.PlayVideoEndState();
        StopVideo();
    }

    //播放视频
    private void OnPlay(Texture videoTexture)
    {       
        rawImage.texture = videoTexture;//播放开启
    }

    private void Update()
    {        
        // The flag is cleared before PlayVideo, so a permission grant starts playback once. If
        // CurURL is still empty, the flag stays set and Update tries again each frame.
        if (AndroidPermissionsSuccess)//判断安卓平台是否有相片 文件存储等权限
        {
            if (!string.IsNullOrEmpty(CurURL))
            {
                AndroidPermissionsSuccess = false;             
                PlayVideo(CurURL);//播放的视频
            }
        }

        if (IsUpdateProcess)
        {
            StartProcessTime += Time.deltaTime;
            // When elapsed time reaches ProcessTime, the timer stops and NoAudioURL plays through
            // the server-play path with the usual Init and pause and play.
            if (StartProcessTime >= ProcessTime)
            {
                IsUpdateProcess = false;
                ProcessBG.SetActive(false);
                ProcessBGBG.SetActive(false);
                StartProcessTime = 0;               
                CurURL = NoAudioURL;
                Singleton<UIDemo_DubbingListMode>.Instance.IsPlayServerDubbingAudio = true;
                UIDemoVideoInfo.SetServerPlayInfo();
                Init();
                UIDemoVideoInfo.OnClickPause();
                UIDemoVideoInfo.OnClickPlay();               
            }
            // Caps elapsed time at ProcessTime so the fill never goes past 1.
            if (StartProcessTime >= ProcessTime)
            {
                StartProcessTime = ProcessTime;               
            }
            // Fill is elapsed time over ProcessTime, and the text truncates the percentage; for
            // example, 3.27 s of 10 gives fill 0.327 and "32%".
            Process.fillAmount = StartProcessTime / ProcessTime;
            ProcessNum.text = ((int)((StartProcessTime / ProcessTime) * 100)).ToString() + "%";
        }
    }

    //检查安卓权限
    private void CheckAndroidPermissions()
    {
        string[] permissions = new string[]
        {
            "android.permission.CAMERA",
            "android.permission.WRITE_EXTERNAL_STORAGE",
            "android.permission.RECORD_AUDIO",
            "android.permission.READ_PHONE_STATE",
        };

        // Collects only the permissions not yet granted, so the request asks for the missing ones
        // alone.
        List<string> requestPermissions = new List<string>();
        foreach (string p in permissions)
        {
            bool ret = AndroidPermissionsManager.IsPermissionGranted(p);
            if (!ret)
            {
                requestPermissions.Add(p);
            }
        }

        // requestCount goes down on each grant callback and sets the success flag at zero. A
        // denial only shows a toast and logs, leaving the flag false so nothing plays.
        int requestCount = requestPermissions.Count;
        if (requestCount > 0)
        {
            AndroidPermissionsManager.RequestPermission(requestPermissions.ToArray(), new AndroidPermissionCallback(
                grantedPermission =>
                {
                    requestCount--;
                    if (requestCount == 0)
                    {
                        AndroidPermissionsSuccess = true;
                    }
                }, deniedPermission =>
                {
                    AndroidPermissionsManager.ShowAndroidToastMessage("权限不足，应用启动失败");
                    DebugLogManager.DebugInfo("RequestPermission deniedPermission");
                }));
        }
        else
        {
            // With every permission already granted, playback starts at once without waiting for
            // Update.
            UIDemoVideoInfo.SetMediaPlayerController(mPlayerController);
            PlayVideo(CurURL);
        }
    }
}
