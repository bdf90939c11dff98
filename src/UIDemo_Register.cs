using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;



/// <summary>
/// Registration panel: avatar, names, city and school lists, phone with SMS code, or guest entry,
/// then moves to level selection.
/// </summary>
public class UIDemo_Register : MonoBehaviour
{
    //---------------------------------
    /// <summary>
    /// 选择角色面板
    /// </summary>
    public GameObject SelectUI;
    /// <summary>
    /// 头像按钮
    /// </summary>
    public CircleImage HeadIcon;
    /// <summary>
    /// 头像按钮
    /// </summary>
    public Button HeadIconBtn;
    /// <summary>
    /// 中文名
    /// </summary>
    public InputField CNName;
    /// <summary>
    /// 英文名
    /// </summary>
    public InputField ENName;
    /// <summary>
    /// 学校列表按钮
    /// </summary>
    public Button SchoolList;
    /// <summary>
    /// 学校列表UI
    /// </summary>
    public GameObject SchoolUI;
    /// <summary>
    /// 学校列表内容
    /// </summary>
    public GameObject SchoolContent;
    /// <summary>
    /// 学校列表内容大小
    /// </summary>
    private RectTransform SchoolContentRect;
    /// <summary>
    /// 学校名字
    /// </summary>
    public Text SchoolName;
    //----------------------------------
    /// <summary>
    /// 省市列表按钮
    /// </summary>
    public Button CityList;
    /// <summary>
    /// 省市列表UI
    /// </summary>
    public GameObject CityUI;
    /// <summary>
    /// 省市列表内容
    /// </summary>
    public GameObject CityContent;
    /// <summary>
    /// 省市列表内容大小
    /// </summary>
    private RectTransform CityContentRect;
    /// <summary>
    /// 省市名字
    /// </summary>
    public Text CityName;
    //----------------------------
    /// <summary>
    /// 手机号
    /// </summary>
    public InputField Phone;
    /// <summary>
    /// 验证码
    /// </summary>
    public InputField VerCode;
    /// <summary>
    /// 注册按钮
    /// </summary>
    public Button RegisterBtn;
    /// <summary>
    /// 游客登入按钮
    /// </summary>
    public Button TouristBtn;
    /// <summary>
    /// 获取验证码按钮
    /// </summary>
    public Button Get;
    /// <summary>
    /// 提示框背景按钮
    /// </summary>
    public Button PromptBG;
    /// <summary>
    /// 提示框描述
    /// </summary>
    public Text PromptDesc;
    /// <summary>
    /// 省市学校 Item 预制
    /// </summary>
    public GameObject TextPrefab;
    /// <summary>
    /// 验证码倒计时
    /// </summary>
    public Text CodeTime;
    /// <summary>
    /// 点击其他部分背景
    /// </summary>
    public Button ClickBG;
    /// <summary>
    /// 相机选择背景
    /// </summary>
    public GameObject SelectBG;
    /// <summary>
    /// 相册选择按钮
    /// </summary>
    public Button PicBtn;
    /// <summary>
    /// 拍照选择按钮
    /// </summary>
    public Button CamBtn;
    /// <summary>
    /// 城市Id
    /// </summary>
    private string CityId = string.Empty;
    /// <summary>
    /// 城市列表数据
    /// </summary>
    private JArray CityDataJArray;
    /// <summary>
    /// 学校Id
    /// </summary>
    private string SchoolId = string.Empty;
    /// <summary>
    /// 头像
    /// </summary>
    private string HeadPath;
    /// <summary>
    /// 拍照或相册选择
    /// </summary>
    private string picorcam;
    /// <summary>
    /// 是否选择头像
    /// </summary>
    private bool IsSelectHead;
    /// <summary>
    /// 返回的字节流
    /// </summary>
    private byte[] temp;
    /// <summary>
    /// 验证码倒计时
    /// </summary>
    private bool IsUpdateCodeTime;
    /// <summary>
    /// 初始验证码时间
    /// </summary>
    private float InitCodeTime = 60;

    private void Start()
    {
        SchoolContentRect = SchoolContent.GetComponent<RectTransform>();
        CityContentRect = CityContent.GetComponent<RectTransform>();
        // 点击学校列表按钮
        SchoolList.onClick.AddListener(OnClickSchoolList);
        // 点击城市列表按钮
        CityList.onClick.AddListener(OnClickCityList);
        // 点击注册按钮
        RegisterBtn.onClick.AddListener(OnClickRegister);
        // 点击获取验证码按钮
        Get.onClick.AddListener(OnClickGet);
        // 点击提示框背景按钮
        PromptBG.onClick.AddListener(OnClickPrompt);
        // 点击其他部分背景
        ClickBG.onClick.AddListener(OnClickBG);
        // 点击头像图标按钮
        HeadIconBtn.onClick.AddListener(OnClickHeadIconBtn);

        //相册 拍照 按钮响应
        PicBtn.onClick.AddListener(OnClickPic);
        CamBtn.onClick.AddListener(OnClickCam);

        // 点击游客按钮
        TouristBtn.onClick.AddListener(OnClickTourist);
        // 发送请求获取省市
        SingletonMonoBehaviour<NetManager>.Instance.getCityToServer(CityDataCall);
        // Default avatar when the user picks none; ImageToBytes adds the file prefix later because
        // IsSelectHead stays false.
        HeadPath = Application.streamingAssetsPath+"/logo2.jpg";
    }

    /// <summary>
    /// 调起unity对应的安卓类、方法获取对应的图片  存储到路径
    /// </summary>
    private void Init()
    {
        // Android-only: starts the avatar activity, passing the Gallery or Camera choice and the
        // persistent data path for the result.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        //获取unity里面正在运行的Activity   
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        //调用插件类型，并指定正在运行的Activity   
        AndroidJavaClass avatarActivity = new AndroidJavaClass("com.lordano.edu.AvatarActivity");
        //实例插件里面的Activity   
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", jo, avatarActivity);
        intent.Call<AndroidJavaObject>("putExtra", "type", picorcam);
        intent.Call<AndroidJavaObject>("putExtra", "UnityPersistentDataPath", Application.persistentDataPath);
        intent.Call<AndroidJavaObject>("putExtra", "isCutPicture", false);
        //开始运行，开始截图   
        jo.Call("startActivity", intent);
    }

    /// <summary>
    /// 点击头像按钮
    /// </summary>
    private void OnClickHeadIconBtn()
    {
        SelectBG.SetActive(true);
    }

    /// <summary>
    /// 点击相册
    /// </summary>
    private void OnClickPic()
    {
        picorcam = "Gallery";
        Init();
        SelectBG.SetActive(false);
    }

    /// <summary>
    /// 点击拍照
    /// </summary>
    private void OnClickCam()
    {
        picorcam = "Camera";
        Init();
        SelectBG.SetActive(false);
    }

    /// <summary>
    /// Called with the picked image path; sets IsSelectHead so ImageToBytes does not add the file
    /// prefix a second time.
    /// </summary>
    public IEnumerator UpdateHeadIcon(string imgurl)
    {
        IsSelectHead = true;
        string url = GlobalVars.LOCAL_FILE_STARTWITH + imgurl;
        HeadPath = url;
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            Texture2D texture = www.texture;
            Sprite tempSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                    new Vector2(0.5f, 0.5f));
            HeadIcon.sprite = tempSprite;
        }
    }

    private void Update()
    {
        // 获取验证码时间倒计时
        GetCodeTime();
    }

    /// <summary>
    /// 获取到城市信息回调
    /// </summary>
    /// <param name="s"></param>
    private void CityDataCall(string s)
    {
        Debug.Log("城市数据=：" + s);
        JObject jo = JsonConvert.DeserializeObject<JObject>(s);
        if ((int)jo["errorcode"] == 0)
        {
            CityDataJArray = (JArray)jo["data"];
            CityListData();
        }

    }

    /// <summary>
    /// 点击学校列表按钮
    /// </summary>
    private void OnClickSchoolList()
    {
        Debug.Log("OnClickSchoolList");
        SchoolUI.SetActive(true);
        ClickBG.gameObject.SetActive(true);
    }

    /// <summary>
    /// 点击省市列表按钮
    /// </summary>
    private void OnClickCityList()
    {
        Debug.Log("OnClickCityList");
        CityUI.SetActive(true);
        ClickBG.gameObject.SetActive(true);
    }

    /// <summary>
    /// 选择学校
    /// </summary>
    /// <param name="name"></param>
    public void CloseSchoolUI(string name, string id)
    {
        SchoolName.text = name;
        SchoolId = id;
        SchoolUI.SetActive(false);
    }

    /// <summary>
    /// 选择省市
    /// </summary>
    /// <param name="name"></param>
    public void CloseCityUI(string name, string id)
    {
        CityName.text = name;
        CityId = id;
        // A school picked for the earlier city is not one of this city's.
        SchoolName.text = string.Empty;
        SchoolId = string.Empty;
        CityUI.SetActive(false);
    }


    /// <summary>
    /// 关闭省市学校UI
    /// </summary>
    private void OnClickBG()
    {
        CityUI.SetActive(false);
        SchoolUI.SetActive(false);
        ClickBG.gameObject.SetActive(false);
    }

    /// <summary>
    /// 点击注册按钮
    /// </summary>
    private void OnClickRegister()
    {
        // Only the length is checked: any 11 characters pass.
        if (Phone.text.Length != 11)
        {
            OpenPrompt("手机号不符合规范！");
            return;
        }
        // 非游客 是正常登入的
        Singleton<UIDemo_Model>.Instance.IsTouristLogin = false;
        // Registration is sent only after the avatar bytes load, since the request carries the
        // image.
        StartCoroutine(ImageToBytes(HeadPath));
    }

    /// <summary>
    /// 图片转成字节流
    /// </summary>
    private IEnumerator ImageToBytes(string url)
    {
        // A picked avatar's HeadPath already carries the file prefix; the default one gets it here.
        if (!IsSelectHead)
        {
            url = GlobalVars.LOCAL_FILE_STARTWITH + url;
        }

        Debug.Log("头像地址=" + url);
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            // CityId and SchoolId stay empty if the user never picked from the lists.
            SingletonMonoBehaviour<NetManager>.Instance.getBindToServer(www.bytes,
            CNName.text, ENName.text, CityId, SchoolId, Phone.text, VerCode.text, RegisterDataCall);
        }
    }

    /// <summary>
    /// 获取到注册数据回调
    /// </summary>
    /// <param name="s"></param>
    private void RegisterDataCall(string s)
    {
        Debug.Log("注册数据=：" + s);
        JObject jo = JsonConvert.DeserializeObject<JObject>(s);
        if ((int)jo["errorcode"] == 0)
        {
            gameObject.SetActive(false);
            SelectUI.SetActive(true);
        }
        else
        {
            OpenPrompt((string)jo["msg"]);
        }
    }

    /// <summary>
    /// 点击获取验证码按钮
    /// </summary>
    private void OnClickGet()
    {
        // IsUpdateCodeTime doubles as the resend lock: no new SMS request until the 60 s countdown
        // ends.
        if (!IsUpdateCodeTime)
        {
            IsUpdateCodeTime = true;
            SingletonMonoBehaviour<NetManager>.Instance.getSendSmsToServer(Phone.text, PhoneDataCall);
        }
    }

    /// <summary>
    /// 注册工号验证码回调
    /// </summary>
    /// <param name="s"></param>
    private void PhoneDataCall(string s)
    {
        Debug.Log("验证码数据=：" + s);
        JObject jo = JsonConvert.DeserializeObject<JObject>(s);
        if ((int)jo["errorcode"] == 0)
        {
            Debug.Log((string)jo["msg"]);
        }
        else
        {
            // A refused request shows why and ends the resend wait.
            OpenPrompt((string)jo["msg"]);
            InitCodeTime = -1;
        }
    }

    /// <summary>
    /// 点击提示框按钮
    /// </summary>
    private void OnClickPrompt()
    {
        PromptBG.gameObject.SetActive(false);
        PromptDesc.text = string.Empty;
    }

    /// <summary>
    /// 打开提示框
    /// </summary>
    /// <param name="desc"></param>
    private void OpenPrompt(string desc)
    {
        PromptBG.gameObject.SetActive(true);
        PromptDesc.text = desc;
    }

    IEnumerator WaitPrompt()
    {
        yield return new WaitForSeconds(2.0f);
        OnClickPrompt();
    }



    /// <summary>
    /// 省市列表信息 
    /// </summary>
    private void CityListData()
    {
        // Each entry is given 50 units of height, so the content fits the list; e.g. 30 cities
        // gives 1500.
        CityContentRect.sizeDelta = new Vector2(CityContentRect.sizeDelta.x, CityDataJArray.Count * 50);
        for (int i = 0; i < CityDataJArray.Count; i++)
        {
            GameObject prefab = Instantiate(TextPrefab);
            // Setting parent directly keeps world position, so local position and scale are reset
            // after it.
            prefab.transform.parent = CityContent.transform;
            prefab.transform.localPosition = Vector3.zero;
            prefab.transform.localScale = Vector3.one;
            UIDemo_CityItem script = prefab.AddComponent<UIDemo_CityItem>();
            script.SetInfo((JObject)CityDataJArray[i], this);
            prefab.SetActive(true);
        }
    }

    /// <summary>
    /// 初始学校列表数据
    /// </summary>
    /// <param name="schoolJArray"></param>
    public void SchoolListData(JArray schoolJArray)
    {
        // Selecting another city repopulates the list, so old school entries are removed first.
        ClearSchollData();
        SchoolContentRect.sizeDelta = new Vector2(SchoolContentRect.sizeDelta.x, schoolJArray.Count * 50);
        for (int i = 0; i < schoolJArray.Count; i++)
        {
            GameObject prefab = Instantiate(TextPrefab);
            prefab.transform.parent = SchoolContent.transform;
            prefab.transform.localPosition = Vector3.zero;
            prefab.transform.localScale = Vector3.one;
            UIDemo_SchoolItem script = prefab.AddComponent<UIDemo_SchoolItem>();
            script.SetInfo((JObject)schoolJArray[i], this);
            prefab.SetActive(true);
        }
    }

    /// <summary>
    /// 清空学校列表
    /// </summary>
    private void ClearSchollData()
    {
        int len = SchoolContent.transform.childCount;
        for (int i = 0; i < len; i++)
        {
            // Destroy is deferred to the end of the frame, so indexes stay valid during this loop.
            Destroy(SchoolContent.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 验证码时间倒计时
    /// </summary>
    private void GetCodeTime()
    {
        if (!IsUpdateCodeTime)
        {
            return;
        }
        // Counts down from 60 in seconds and resets to 60 at zero so the next request starts a
        // full wait.
        InitCodeTime -= Time.deltaTime;
        if (InitCodeTime >= 0)
        {
            // Truncation shows 59 right after starting and 0 in the last second.
            CodeTime.text = ((int)InitCodeTime).ToString() + "秒后重发";
        }
        else
        {
            CodeTime.text = "获取注册码";
            IsUpdateCodeTime = false;
            InitCodeTime = 60;
        }
    }

    /// <summary>
    /// 点击游客登入按钮
    /// </summary>
    private void OnClickTourist()
    {
        // 游客登入
        Singleton<UIDemo_Model>.Instance.IsTouristLogin = true;
        gameObject.SetActive(false);
        SelectUI.SetActive(true);
    }
}
