using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 配音列表详细介绍界面
/// </summary>
public class DubbingListDetailsView : MonoBehaviour
{
    /// <summary>
    /// 返回按钮
    /// </summary>
    Button Return;
    /// <summary>
    /// 书名
    /// </summary>
    Text BookName;
    /// <summary>
    /// 图片显示控件
    /// </summary>
    Image Icon;
    /// <summary>
    /// 播放按钮
    /// </summary>
    Button Play;
    /// <summary>
    /// 暂停播放按钮
    /// </summary>
    Button Pause;
    /// <summary>
    /// 圆形头像
    /// </summary>
    CircleImage UserIcon;
    /// <summary>
    /// 用户名
    /// </summary>
    Text UserName;
    /// <summary>
    /// 书名
    /// </summary>
    Text BookTitle;
    /// <summary>
    /// 书籍简介
    /// </summary>
    Text BookDesc;
    /// <summary>
    /// 微信朋友圈分享
    /// </summary>
    Button WXCricle;
    /// <summary>
    /// 微信朋友分享
    /// </summary>
    Button WXFrinds;
    /// <summary>
    /// 日期
    /// </summary>
    Text Date;
    /// <summary>
    /// 页码
    /// </summary>
    Text PageNum;
    /// <summary>
    /// 分数
    /// </summary>
    Text Score;
    /// <summary>
    /// 是否已经初始化
    /// </summary>
    bool IsInit;
    /// <summary>
    /// 分享信息
    /// </summary>
    JObject JInfo;
    /// <summary>
    /// 记录ID
    /// </summary>
    int Id;
    /// <summary>
    /// 音频队列
    /// </summary>
    int AudioIndex;
    /// <summary>
    /// 音频集合
    /// </summary>
    JArray AudioURLInfo;
    /// <summary>
    /// 是否暂停播放
    /// </summary>
    bool IsInPause;
    /// <summary>
    /// 星星父物体
    /// </summary>
    GameObject StarObj;

    /// <summary>
    /// 初始化界面
    /// </summary>
    void Init()
    {
        // SetInfo calls Init on every show, so this guard keeps the widget lookups and click
        // listeners to one pass; without it each click would fire its handler once per show.
        if (!IsInit)
        {
            Return = transform.FindChild("TitleBG/Return").GetComponent<Button>();
            BookName = transform.FindChild("TitleBG/Text").GetComponent<Text>();
            Icon = transform.FindChild("ShareBG/Icon").GetComponent<Image>();
            Play = transform.FindChild("ShareBG/PlayIcon").GetComponent<Button>();
            Pause = transform.FindChild("ShareBG/PauseIcon").GetComponent<Button>();
            UserIcon = transform.FindChild("ShareBG/CUserIcon").GetComponent<CircleImage>();
            UserName = transform.FindChild("ShareBG/UserName").GetComponent<Text>();
            BookTitle = transform.FindChild("ShareBG/BookName").GetComponent<Text>();
            BookDesc = transform.FindChild("ShareBG/Content").GetComponent<Text>();
            WXCricle = transform.FindChild("WXCricle").GetComponent<Button>();
            WXFrinds = transform.FindChild("WXFriend").GetComponent<Button>();
            Date = transform.FindChild("ShareBG/Date").GetComponent<Text>();
            PageNum = transform.FindChild("ShareBG/PageNum").GetComponent<Text>();
            Score = transform.FindChild("ShareBG/Score").GetComponent<Text>();
            StarObj = transform.FindChild("ShareBG/ScoreBG").gameObject;
            //添加事件监听
            Return.onClick.AddListener(OnClickReturn);
            Play.onClick.AddListener(OnClickPlay);
            Pause.onClick.AddListener(OnClickPause);
            WXCricle.onClick.AddListener(OnClickWXCricle);
            WXFrinds.onClick.AddListener(OnClickWXFrinds);
            //审核开关
            if (!GlobalVars.IsHideH5)
            {
                // The share buttons are turned on only when GlobalVars.IsHideH5 is false;
                // otherwise they keep the active state the prefab gives them.
                WXCricle.gameObject.SetActive(true);
                WXFrinds.gameObject.SetActive(true);
            }
            IsInit = true;
        }
    }
    /// <summary>
    /// 设置配音信息
    /// </summary>
    /// <param name="jInfo">数据信息</param>
    /// <param name="id">记录ID</param>
    /// <param name="icon">图片信息</param>
    /// <param name="name">书籍名</param>
    /// <param name="title">书名</param>
    /// <param name="desc">描述</param>
    /// <param name="date">日期</param>
    /// <param name="score">分数</param>
    public void SetInfo(JArray jInfo, int id, Sprite icon, string name, string title, string desc, string date, string score)
    {
        // Init must run first because every widget field used below is looked up there.
        Init();
        Id = id;
        //图片
        Icon.sprite = icon;
        //头像
        BookName.text = name;
        UserIcon.sprite = DubbingModel.Instance.UserIcon;
        if (GlobalVars.UserDatas != null)
        {
            UserName.text = GlobalVars.UserDatas.Name;
        }
        //书名
        BookTitle.text = title;
        //描述
        BookDesc.text = desc;
        //日期
        Date.text = date;
        //分数
        Score.text = score;
        //音频
        AudioURLInfo = jInfo;
        Debug.Log(jInfo.Count);
        AudioIndex = 0;
        // The counter shows 0 before playback, e.g. "0/5" for five pages; OnClickPlay switches it
        // to the one-based page, "1/5".
        PageNum.text = AudioIndex.ToString() + "/" + jInfo.Count.ToString();
        //分享数据回调
        NetManager.Instance.getDubbingShareToServer(Id, ShareCallBack);
        //重置播放键
        Play.gameObject.SetActive(true);
        Pause.gameObject.SetActive(false);
        //显示星星
        ShowStar();
    }

    /// <summary>
    /// Share info is cleared so the share buttons do nothing until the next ShareCallBack fills it.
    /// All stars are hidden here because ShowStar only ever turns one on.
    /// </summary>
    void OnDisable()
    {
        JInfo = null;
        int count = StarObj.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            StarObj.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 分享数据回调
    /// </summary>
    /// <param name="str"></param>
    void ShareCallBack(string str)
    {
        var data = MethodManager.Instance.ToJObject(str);
        if (data != null)
        {
            // JInfo is set only when the reply parses; both share handlers skip when it is null.
            JInfo = data["info"].Value<JObject>();
        }
    }

    /// <summary>
    /// 返回
    /// </summary>
    void OnClickReturn()
    {
        AudioManager.Instance.StopAudio();
        PanelManager.Instance.DeletePanel(UIPanelType.DubbingListDetailsPanel);
    }

    /// <summary>
    /// 播放音频
    /// </summary>
    void OnClickPlay()
    {
        //队列
        if (!IsInPause)
        {
            // Starts page AudioIndex from its url; AudioEnd runs when that clip ends and chains to
            // the next page.
            var url = AudioURLInfo[AudioIndex]["url"].Value<string>();
            AudioManager.Instance.ServerAudio(url, AudioEnd, true);
            PageNum.text = (AudioIndex + 1).ToString() + "/" + (AudioURLInfo.Count).ToString();
            Play.gameObject.SetActive(false);
            Pause.gameObject.SetActive(true);
        }
        else
        {
            // Resumes the paused clip instead of restarting page AudioIndex.
            AudioManager.Instance.ContinuPlayAudio();
            IsInPause = false;
            Play.gameObject.SetActive(false);
            Pause.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 暂停播放
    /// </summary>
    void OnClickPause()
    {
        IsInPause = true;
        AudioManager.Instance.PauseAudio();
        Play.gameObject.SetActive(true);
        Pause.gameObject.SetActive(false);
    }

    /// <summary>
    /// 一段音频播放完成回调
    /// </summary>
    void AudioEnd()
    {
        // After Return the panel is gone: its page chain ends here.
        if (this == null || !gameObject.activeInHierarchy)
        {
            return;
        }
        // AudioManager calls back after the clip's length even if it was paused meanwhile: while
        // paused, or still playing after a resume, look again shortly.
        if (IsInPause || AudioManager.Instance.GetComponent<AudioSource>().isPlaying)
        {
            Invoke("AudioEnd", 0.1f);
            return;
        }
        // Moves on while another page remains, e.g. with 3 pages AudioIndex goes 0, 1, 2, then
        // returns to 0 and shows Play again.
        if (AudioIndex + 1 < AudioURLInfo.Count)
        {
            AudioIndex++;
            OnClickPlay();
        }
        else
        {
            Debug.Log("音频播放完成");
            AudioIndex = 0;
            Play.gameObject.SetActive(true);
            Pause.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 微信朋友圈分享
    /// </summary>
    void OnClickWXCricle()
    {
        if (JInfo != null)
        {
            Debug.Log(JInfo);
            // These fields are set before sharing so the share result can be tied to its source
            // (EnterMark 1), its type (1 here, 2 for the other button) and this record Id.
            ShareCallManager.EnterMark = 1;
            ShareCallManager.ShareType = 1;
            ShareCallManager.ShareId = Id;
            //分享
            string url = JInfo["link"].Value<string>();
            string title = JInfo["title"].Value<string>();
            string desc = JInfo["desc"].Value<string>();
            string image = JInfo["img"].Value<string>();
            OpenSDKController.Instance.DubbingShare(1, url, title, desc, image);
        }
    }

    /// <summary>
    /// 微信朋友分享
    /// </summary>
    void OnClickWXFrinds()
    {
        if (JInfo != null)
        {
            ShareCallManager.EnterMark = 1;
            ShareCallManager.ShareType = 2;
            ShareCallManager.ShareId = Id;
            //分享
            // DubbingShare receives 3 from this button and 1 from the other share button.
            string url = JInfo["link"].Value<string>();
            string title = JInfo["title"].Value<string>();
            string desc = JInfo["desc"].Value<string>();
            string image = JInfo["img"].Value<string>();
            OpenSDKController.Instance.DubbingShare(3, url, title, desc, image);
        }
    }

    /// <summary>
    /// 显示星级
    /// </summary>
    void ShowStar()
    {
        // CurStarNum is one-based: 3 activates child index 2. Zero or less shows no star. Only one
        // child is turned on; OnDisable turns them all off.
        if (DubbingListModel.Instance.CurStarNum > 0)
        {
            StarObj.transform.GetChild(DubbingListModel.Instance.CurStarNum - 1).gameObject.SetActive(true);
        }
    }
}
