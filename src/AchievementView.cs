/*
 * Shows the reading and English-study statistics panel. Awake looks up every label and button by
 * child path and wires the three buttons. Each time the panel is enabled it requests the figures
 * from the server. ReadInfoCall parses the reply and ShowUI copies fields from the nested
 * total_info, plan_info and en_info objects into the labels. The buttons close this panel and
 * restore the main view, or open one of two detail panels.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AchievementView : MonoBehaviour {

    private Button Return;
    private GameObject Content;
    private GameObject BaseInfo;    //总体情况
    private Text ReadTotalNum;
    private Text DayNum;
    private Text CNReadNum;
    private Text ReadTime;
    private Text ENReadNum;     //英文指读次数

    private GameObject ReadInfo;    //计划情况
    private Text StartNum;
    private Text EndNum;
    private Button ReadDetails;

    private GameObject EnglishInfo; //英语情况
    private Text ENStudyDay;
    private Text ENReadTime;
    private Text ENWordNum;
    private Text ENSkillWordNum;
    private Text ENReadLevel;
    private Text ENSentenceNum;
    private Text ENEveryDayTime;
    private Button EnglishDetails;

    // Use this for initialization
    void Awake ()
    {
        // Each lookup relies on these exact child names. If a child is missing, FindChild returns
        // null and the chained GetComponent throws, so every later lookup in Awake is skipped.
        Return = transform.FindChild("Return").GetComponent<Button>();
        Content = transform.FindChild("ContentBG").gameObject;
        BaseInfo = Content.transform.FindChild("BaseInfo").gameObject;
        ReadTotalNum = BaseInfo.transform.FindChild("ReadTotalNum").GetComponent<Text>();
        DayNum = BaseInfo.transform.FindChild("DayNum").GetComponent<Text>();
        CNReadNum = BaseInfo.transform.FindChild("CNReadNum").GetComponent<Text>();
        ReadTime = BaseInfo.transform.FindChild("ReadTime").GetComponent<Text>();
        ENReadNum = BaseInfo.transform.FindChild("ENReadNum").GetComponent<Text>();

        ReadInfo = Content.transform.FindChild("ReadInfo").gameObject;
        StartNum = ReadInfo.transform.FindChild("StartNum").GetComponent<Text>();
        EndNum = ReadInfo.transform.FindChild("EndNum").GetComponent<Text>();
        ReadDetails = ReadInfo.transform.FindChild("ReadDetails").GetComponent<Button>();
        EnglishInfo = Content.transform.FindChild("EnglishInfo").gameObject;
        ENStudyDay= EnglishInfo.transform.FindChild("StudyDay").GetComponent<Text>();
        ENReadTime= EnglishInfo.transform.FindChild("ReadTime").GetComponent<Text>();
        ENWordNum= EnglishInfo.transform.FindChild("WordNum").GetComponent<Text>();
        ENSkillWordNum= EnglishInfo.transform.FindChild("SkillWordNum").GetComponent<Text>();
        ENReadLevel= EnglishInfo.transform.FindChild("ReadLevel").GetComponent<Text>();
        ENSentenceNum= EnglishInfo.transform.FindChild("SentenceNum").GetComponent<Text>();
        ENEveryDayTime= EnglishInfo.transform.FindChild("EveryDayTime").GetComponent<Text>();
        EnglishDetails = EnglishInfo.transform.FindChild("EnglishDetails").GetComponent<Button>();


        // The listeners are added once here. OnEnable runs on every show and adds none, so
        // repeated opening does not stack handlers.
        Return.onClick.AddListener(OnClickReturn);
        ReadDetails.onClick.AddListener(OnClickReadDetails);
        EnglishDetails.onClick.AddListener(OnClickEnglishDetails);
    }

    private void OnEnable()
    {
        // Fetching on each enable refreshes the figures every time the panel opens, not only on
        // first creation.
        SingletonMonoBehaviour<NetManager>.Instance.getReadInfoToServer(ReadInfoCall);
    }

    private void ReadInfoCall(string info)
    {
        Debug.Log(info);
        JObject jsonInfo = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(info);
        // When parsing yields null, ShowUI is skipped and the labels keep whatever they showed
        // before.
        if (jsonInfo!=null)
        {
            // Only the "info" object is passed on; ShowUI reads all of its figures from the three
            // sub-objects inside it.
            ShowUI(jsonInfo["info"].Value<JObject>());
        }
    }

    private void ShowUI(JObject info)
    {
        // Value<string> turns each JSON value into text, so numbers such as 12 show as "12"
        // without formatting. Every key must be present, since indexing a missing one yields null
        // and the chained call fails.
        ReadTotalNum.text = info["total_info"]["book_num"].Value<string>();//累计阅读绘本数
        DayNum.text = info["total_info"]["days"].Value<string>();//累计阅读天数
        CNReadNum.text = info["total_info"]["cn_num"].Value<string>();//中文阅读次数
        ReadTime.text = info["total_info"]["duration"].Value<string>();//累计阅读时长
        ENReadNum.text = info["total_info"]["en_num"].Value<string>();//英文指读次数

        //阅读计划
        StartNum.text = info["plan_info"]["open_num"].Value<string>();//开启计划数
        // Started and finished plan counts come from the same plan_info object.
        EndNum.text = info["plan_info"]["finish_num"].Value<string>();//完成计划数

        //英语学习统计
        ENStudyDay.text = info["en_info"]["days"].Value<string>();//累计学习天数
        ENReadTime.text = info["en_info"]["duration"].Value<string>();//累计学习时长
        ENWordNum.text = info["en_info"]["word_num"].Value<string>();//累计学习词汇数
        ENSkillWordNum.text = info["en_info"]["word_skilled"].Value<string>();//累计熟练词汇数
        ENReadLevel.text = info["en_info"]["level"].Value<string>();//已学习到的阅读等级
        ENSentenceNum.text = info["en_info"]["sentence_num"].Value<string>();//累计学习句子数
        ENEveryDayTime.text = info["en_info"]["daily_time"].Value<string>();//日均学习时长
    }

    //返回
    private void OnClickReturn()
    {
        // The panel is closed first; the main view (fetched by ID) then restores its 3D camera and
        // cloud AI.
        Singleton<PanelManager>.Instance.ClosePanel(86);
        MainView mainView = ResManager.GetInstance().GetCompentForID<MainView>(1);
        mainView.ShowCamera3D();
        mainView.OpenCloudAI();
    }

    private void OnClickReadDetails()
    {
        // Opens another panel and leaves this one open underneath.
        Singleton<PanelManager>.Instance.OpenPanel(47, false, false, false);
    }

    private void OnClickEnglishDetails()
    {
        Singleton<PanelManager>.Instance.OpenPanel(87, false, false, false);
    }

}
