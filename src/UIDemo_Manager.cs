/*
 * Controls the top-level screens. At Start it initialises file storage, wires the three menu
 * buttons and asks the server to initialise the user. The reply decides the first screen: the
 * register screen for an unbound account, level selection for a bound account with user_level "0",
 * otherwise the main menu. Other panels call its public methods to swap between the start, video,
 * dubbing-list and menu views. Instance points to the copy that ran Awake most recently.
 */
using UnityEngine;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

public class UIDemo_Manager : MonoBehaviour {

    public static UIDemo_Manager Instance;

    //注册用户信息
    public GameObject Register;
    public UIDemo_Register UIDemoRegister;

    //菜单栏
    public GameObject MenuUI;

    public Button voice;
    public Button works;
    public Button face;

    public GameObject StartUI;
    public GameObject PlayVideoUI;
    public GameObject DubbingListUI;

    //选择级别
    public GameObject SelectUI;

    void Awake()
    {
        Instance = this;
        // Keeps the device screen from dimming for the whole session.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }


    /// <summary>
    /// UserIsDubbing starts true in the model and changes only on a reply with errorcode 0: data
    /// "1" sets it true, and any other value sets it false.
    /// </summary>
    private void EnableDubbingCall(string s) 
    {
        Debug.Log("用户是否有配音数据=：" + s);
        JObject res = JsonConvert.DeserializeObject<JObject>(s);
        if (res["errorcode"].Value<int>() == 0)
        {
            if (res["data"].Value<string>() == "1")
            {
                Singleton<UIDemo_Model>.Instance.UserIsDubbing = true;
            }
            else
            {
                Singleton<UIDemo_Model>.Instance.UserIsDubbing = false;
            }
        }
        
    }

	// Use this for initialization
	void Start () {
        FileManager.Init();

        voice.onClick.AddListener(OnClickVoice);
        works.onClick.AddListener(OnClickWorks);
        face.onClick.AddListener(OnClickFace);

        Debug.Log("设备ID=" + SystemInfo.deviceUniqueIdentifier);
        NetManager.Instance.getUserInitToServer( UserInitCall );
	}

    private void UserInitCall( string str )
    {
        Debug.Log("用户初始化："+str);
        JObject res = JsonConvert.DeserializeObject<JObject>(str);
        //成功
        if (res["errorcode"].Value<int>() == 0)
        {
            // The level id is stored before the bind check, so it is set on every path, including
            // the register screen.
            Singleton<UIDemo_Model>.Instance.UserLevelId = res["data"]["user_level"].Value<string>();
            if (res["data"]["is_bind"].Value<int>() == 1)//账户已经绑定
            {
                if (Singleton<UIDemo_Model>.Instance.UserLevelId == "0")//游客的情况
                {
                    SelectUI.SetActive(true);
                }
                else
                {
                    ShowMain(true);
                }
            }
            else//账户没有绑定，
            {
                Register.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Every call re-requests the dubbing flag for the current level, even when hiding. With b
    /// false the menu and start panels are hidden and the tab highlight is left as it was.
    /// </summary>
    public void ShowMain( bool b )
    {
        NetManager.Instance.getEnableDubbingToServer(Singleton<UIDemo_Model>.Instance.UserLevelId, EnableDubbingCall);

        MenuUI.SetActive(b);
        StartUI.SetActive(b);
        if (b == false)
        {
            return;
        }
        InitMenuState(voice.gameObject);
    }


    void ShowWorks()
    {
        InitMenuState(works.gameObject);
        StartUI.SetActive(false);
        DubbingListUI.SetActive(true);
    }

    void ShowFace( )
    {
        InitMenuState(face.gameObject);
    }

    /// <summary>
    /// The chosen child gets its liang and State children shown and hui hidden; every other child
    /// gets the reverse. Each menu child needs all three, or Find returns null and the call throws.
    /// </summary>
    void InitMenuState(GameObject obj)
    {
        for (int i = 0, length = MenuUI.transform.childCount; i < length; i++)
        {
            GameObject child = MenuUI.transform.GetChild(i).gameObject;
            if (child == obj)
            {
                child.transform.Find("hui").gameObject.SetActive(false);
                child.transform.Find("liang").gameObject.SetActive(true);
                child.transform.Find("State").gameObject.SetActive(true);
            }
            else
            {
                child.transform.Find("hui").gameObject.SetActive(true);
                child.transform.Find("liang").gameObject.SetActive(false);
                child.transform.Find("State").gameObject.SetActive(false);
            }
        }
    }

    void OnClickVoice()
    {
        // ShowMain highlights the voice tab and shows the start panel; the dubbing list is then
        // closed.
        ShowMain(true);
        DubbingListUI.SetActive(false);
    }

    void OnClickWorks()
    {
        ShowWorks();
    }

    void OnClickFace()
    {
        ShowFace();
    }

    //点击开始
    public void ShowPlayVideo()
    {
        // A clip picked on the start screen takes the fresh path, even after a work was shown.
        Singleton<UIDemo_Model>.Instance.IsDubbingListEnter = false;
        // Hides the menu and start panels before opening the player and calling ShowObjStateUI
        // with 1.
        ShowMain(false);
        PlayVideoUI.SetActive(true);
        PlayVideoUI.GetComponent<UIDemo_PlayVideo>().ShowObjStateUI(1);
    }

    //进入菜单
    public void EnterMain()
    {
        ShowMain(true);
        PlayVideoUI.SetActive(false);
        DubbingListUI.SetActive(false);
    }

    //获取分享配音数据
    public void GetVideoDubbingUI()
    {
        // Unlike ShowPlayVideo this bypasses ShowMain, so no dubbing-flag request is sent and
        // IsDubbingListEnter is left unchanged.
        StartUI.SetActive(false);
        DubbingListUI.SetActive(false);
        MenuUI.SetActive(false);
        PlayVideoUI.SetActive(true);
    }

    //进入工作界面
    public void EnterWork()
    {
        // Unlike ShowWorks, this leaves the menu highlight where it was rather than moving it to
        // the works tab.
        StartUI.SetActive(false);
        DubbingListUI.SetActive(true);
        MenuUI.SetActive(true);
        PlayVideoUI.SetActive(false);
    }

    //相册回调
    public void AlbumResult( string imgUrl )
    {
        Debug.Log("回调本地图片路径=" + imgUrl);
        // The head-icon upload runs as a coroutine on this component, so it stops if this object
        // is disabled or destroyed.
        StartCoroutine(UIDemoRegister.UpdateHeadIcon(imgUrl));
    }

}
