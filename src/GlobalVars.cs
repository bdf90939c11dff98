/*
 * Holds the app's process-wide settings as static members of a struct that is used only through
 * those members: scene names, feature-type strings, animation and command names, audio settings
 * and server endpoint strings. It also holds writable flags and data that scenes read and write to
 * share state. Endpoint strings are built when the type is initialized, by appending paths to base
 * addresses. Three helper methods classify the current book by comparing currReadBook.feature
 * against the feature-type strings.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using BookReader;

/// <summary>
/// 游戏中的全局参数
/// </summary>
struct GlobalVars
{
    /// <summary>
    /// Each channel is 200/255, about 0.784 on Unity's 0–1 scale. The alpha channel gets the same
    /// value, so this is a light grey that is also partly transparent. The f suffix keeps the
    /// division in float; as integers, 200/255 would give 0.
    /// </summary>
    public static readonly Color DisabledColor = new Color(200f/255, 200f/255, 200f/255,200f/255);
    /// <summary>
    /// Starts empty, meaning no scene has been recorded yet. Unlike the scene names below it is
    /// writable, so it holds whatever the last writer stored.
    /// </summary>
    public static string CurLoadScene = string.Empty;                                    //当前已经加载的场景 
    /// <summary>
    /// The scene names are plain strings, so the compiler does not catch a misspelt or renamed
    /// scene.
    /// </summary>
    public static readonly string SCANNER_SCENE = "Scanner";                             //扫描场景 
    public static readonly string START_SCENE = "Start";                                 //过渡场景 
    public static readonly string PACKAGE_SCENE = "PackageScene";                        //打开绘本场景(在线) ing..no
    public static readonly string BATTLE_SCENE = "Battle";                               //闯关场景 
    public static readonly string MAP_SCENE = "MapScene";                                //地图场景 
    public static readonly string TextRead_SCENE = "TextReadScene";                      //文字读绘本 
    public static readonly string AI_SCENE = "AIScene";                                  //AI读绘本 
    public static readonly string IOS_AI_SCENE = "IOSAIScene";                           //IOS Ai读绘本 
    public static readonly string LOADING_SCENE = "Loading";                             //加载场景   

    /// <summary>
    /// Width and height are paired values; 640 × 352 gives 225,280 pixels per frame.
    /// </summary>
    public static readonly int CAMERA_TEXTURE_WIDTH = 640;                               //相机纹理宽度
    public static readonly int CAMERA_TEXTURE_HEIGHT = 352;                              //相机纹理高度

    /// <summary>
    /// GetNewQualityType, GetAudioReadType and GetVideoReadType read this through its feature
    /// field. It has to hold the book being read before any of them is called.
    /// </summary>
    public static BookObject currReadBook;                                               //当前阅读的绘本信息 
    /// <summary>
    /// Stored separately from currReadBook, and nothing in this struct keeps the two in step.
    /// </summary>
    public static string BookId;                                                         //绘本ID
    public static readonly String MAPLEVELFROM = "game_list";                            //地图level数据来源是 游戏列表  
    public static readonly String MAPGAMEFROM = "monster";                               //地图关卡来源是打怪兽
    /// <summary>
    /// From here on the flags are static and writable. They last for the whole app process and
    /// survive scene loads. The values shown are only start values, since any code may overwrite
    /// them.
    /// </summary>
    public static bool FileInit = false;                                                 //地图扫描加载资源 开关 
    public static bool IsHide = false;                                                   //应用是否被隐藏 
    public static bool IsShowBookList = true;                                            //是否显示书单弹窗 
    public static bool IsAIPlayBookAudio = false;                                        //AI是否播放绘本音频 
    public static bool IsOpenMusic = true;                                               //是否开启游戏背景音 
    public static bool IsHideH5 = false;                                                 //是否屏蔽H5页面 
    public static bool IsEnglishRead = true;                                             //是否来着英文阅读
    public static bool IsGroupPackage = false;                                           //是否打开第3套绘本
    public static bool IsAppDebug = false;                                               //是否有应用调试申请权限
    /// <summary>
    /// Empty until something stores a token. TOKEN_TIMEOUT further down is writable and gives a
    /// lifetime in seconds.
    /// </summary>
    public static string AUTH_TOKEN = string.Empty;                                      //登录后的token票
    public static string LanuageParam = "lang";                                          //语言参数
    public static string TokenParam = "ACCESS-TOKEN";                                    //Token 参数
    /// <summary>
    /// Both are strings. The code is the version name's digits with the dots removed, "2.2.3"
    /// giving "223". Nothing here derives one from the other, so changing the version means editing
    /// both.
    /// </summary>
    public static readonly string VERSION_CODE = "223";                                  //APP版本号 
    public static readonly string APP_VERSION = "2.2.3";                                       //APP版本名称 
    /// <summary>
    /// Unlike the static readonly fields, a const is copied into each place that uses it when that
    /// code is compiled. A change takes effect only in code rebuilt afterwards. NUM_SIXTY *
    /// NUM_SIXTY gives 3600, one hour in seconds.
    /// </summary>
    public const int NUM_SIXTY = 60;                                                     //一分钟的秒数
    public static int BookLayer = 0;                                                     //页面相对于绘本的层级 
    public static bool CameraIsShow = true;                                              //摄像机是否开启 
    public static int CameraDevice_Idx = 1;                                              //摄像机前后置  0--后置 ；1--前置 
    public static bool IsWaitServerInfo = false;                                         //初始化相机的时候是否默认首次请求服务器书单信息 
    public static bool GuideInit = false;                                                //是否显示引导界面   
    public static bool IsFristEntryMap = false;                                          //进入地图默认显示的标题
    public static bool IsOpenMagic = false;                                              //是否开启AI魔法模式  
    public static bool IsReLogin = false;                                                //重新登录切换账号
    public static bool IsPlayListSockAudio = false;                                      //是否播放襪子电台 
    /// <summary>
    /// Nothing in this struct links this flag to Localization.CurrentLanguage, which keeps its own
    /// language choice in PlayerPrefs.
    /// </summary>
    public static bool IsCN = true;                                                      //默认是否是中文
    public static bool ReadPlanPromptInit = false;                                       //是否加载阅读计划了
    public static bool IsOpenLog = false;                                                //打开局域网日志

    /// <summary>
    /// The JArray fields stay null until assigned, so member access on them before assignment
    /// throws NullReferenceException.
    /// </summary>
    public static JArray bookList;                                                       //书单数据
    public static JArray levelBookList;                                                  //地图绘本数据
    public static JArray recordList;                                                     //点读记录列表
    public static UserData UserDatas;                                                    //用户信息
    /// <summary>
    /// Empty string, not null, marks that no ID has been set; string.IsNullOrEmpty covers both
    /// cases.
    /// </summary>
    public static string AIDownLoadBookId = string.Empty;                                //AI下载绘本ID 
    public static string GroupBookId = string.Empty;                                     //团体绘本的ID 

    public static bool IsNormalEnd = false;                                              //开发班科普通结束 

    /// <summary> 当前绘本是否为特质类绘本（含有声、视频） </summary>
    public static bool GetNewQualityType()
    {
        // Returns true only when feature equals one of five type strings, compared by value.
        // "video_read" gives true here and in GetVideoReadType, while "text_read", "dubbing_read"
        // or "unit_read" give false. The type strings are declared further down. That is fine,
        // because static fields are initialized before they are first read.
        return currReadBook.feature == NEWQUALITYREAD || currReadBook.feature == QUALITYREAD || currReadBook.feature == AUDIOREAD || currReadBook.feature == VIDEOREAD || currReadBook.feature == NEWQUALITYREAD3;
    }

    /// <summary> 当前绘本是否为有声绘本 </summary>
    public static bool GetAudioReadType()
    {
        // A narrower check than GetNewQualityType: only "audio_read" passes, and every book that
        // passes here also passes there.
        return currReadBook.feature == AUDIOREAD;
    }

    /// <summary> 当前绘本是否为视频绘本 </summary>
    public static bool GetVideoReadType()
    {
        // Likewise only "video_read" passes, which GetNewQualityType also accepts.
        return currReadBook.feature == VIDEOREAD;
    }
    
   
    /// <summary>  地图闯关界面 </summary>
    public static readonly string AUDIOREAD = "audio_read";                              //有声运营绘本类型+进入有声绘本阅读类型
    public static readonly string VIDEOREAD = "video_read";                              //视频绘本
    public static readonly string INTERSCTREAD = "interact_read";                        //AI绘本类型 
    public static readonly string TEXTREAD = "text_read";                                //文字绘本类型
    public static readonly string BOOKMENU = "menu";                                     //书单界面 
    public static readonly string QUALITYREAD = "quality_read";                          //特质绘本阅读
    public static readonly string NEWQUALITYREAD = "quality2_read";                      //新特质绘本阅读2.0
    public static readonly string NEWQUALITYREAD3 = "quality3_read";                     //新特质绘本阅读3.0
    /// <summary>
    /// The dubbing and unit types are not among the five that GetNewQualityType accepts.
    /// </summary>
    public static readonly string DUBBING = "dubbing_read";                              //有声配音绘本
    public static readonly string UNITREAD = "unit_read";                                //读绘本少儿英语课绘本类型 
    /// <summary>
    /// This is a command name rather than a feature type, although it sits in the same block. No
    /// helper here compares against it.
    /// </summary>
    public static readonly string SAVE_READSTATE = "saveReadState";                      //保存阅读进度  --开发班科普使用

    /// <summary>  DayanLu</summary>
    public static readonly string TAG_DAYANLU = "dayanlu";
    public static readonly string Prefab_DAYANLU = "FENROTRO/prefab/Dayanlu";                //大眼鹿模型挂点

    /// <summary>
    /// The animation names are stored verbatim, including spaces and case, and the compiler does
    /// not check them. DAYANLU_JUMP here and DAYANLU_JUMP1 below hold the same value, "jump".
    /// </summary>
    public static readonly string DAYANLU_DEFAULT = "Take 05";      
    public static readonly string DAYANLU_FAIL = "Take 001";
    public static readonly string DAYANLU_SUCCESS = "Take 22";
    public static readonly string DAYANLU_NO = "Take 23";           
    public static readonly string DAYANLU_LISTEN = "Take 11";       
    public static readonly string DAYANLU_HELLO = "Take 01";        
    public static readonly string DAYANLU_JUMP = "jump";
    public static readonly string DAYANLU_RAISEHAND = "raisehands";
    public static readonly string DAYANLU_PUTDOWN = "putdown";
   
    /// <summary>
    /// The event names differ in style: "wrongPage" is camel-cased while the others are all lower
    /// case. String comparison in C# is case-sensitive, so each has to be written exactly as here.
    /// </summary>
    public static readonly string EVENT_OPENBOOK = "openbook";                          //地图扫描到标记时候，请求打开绘本命令 音效默认

    public static readonly string EVENT_PAGETURN = "pageturn";                          //AI识别页面后，请求打开页面命令，音效默认

    public static readonly string EVENT_WRONGPAGE = "wrongPage";


    /// <summary>
    /// The COMMAND_ and DAYANLU_ fields come in pairs that share a suffix, each pairing a Chinese
    /// command phrase with an English name. The pairing exists only in the field names; nothing in
    /// this struct links them.
    /// </summary>
    public static readonly string COMMAND_DEFAULT1 = "待机";
    /// <summary>
    /// DAYANLU_DEFAULT1 ("Idle") and DAYANLU_DEFAULT above ("Take 05") are separate fields with
    /// different values.
    /// </summary>
    public static readonly string DAYANLU_DEFAULT1 = "Idle";
    public static readonly string COMMAND_HELLO1 = "打招呼";
    public static readonly string DAYANLU_HELLO1 = "Say hello";
    public static readonly string COMMAND_EARPHORIA1 = "侧耳听";
    public static readonly string DAYANLU_EARPHORIA1 = "Listen";
    public static readonly string COMMAND_STORYTELLING1 = "讲故事";
    public static readonly string DAYANLU_STORYTELLING1 = "Storytelling";
    public static readonly string COMMAND_DANCE1 = "跳舞";
    public static readonly string DAYANLU_DANCE1 = "Dance";
    public static readonly string COMMAND_TULING1 = "图灵说话";
    public static readonly string DAYANLU_TULING1 = "Answer";

    public static readonly string COMMAND_RUN1 = "跑步";
    public static readonly string DAYANLU_RUN1 = "Run";
    public static readonly string COMMAND_JUMP1 = "跳";
    public static readonly string DAYANLU_JUMP1 = "jump";
    public static readonly string COMMAND_WALK1 = "走";
    public static readonly string DAYANLU_WALK1 = "Walk";

    /// <summary>
    /// The two hit commands, suffixed 1 and 2, carry different English names, BeatA and BeatB.
    /// </summary>
    public static readonly string COMMAND_HIT1 = "打你1";
    public static readonly string DAYANLU_HIT1 = "BeatA";
    public static readonly string COMMAND_HIT2 = "打你2";
    public static readonly string DAYANLU_HIT2 = "BeatB";
    public static readonly string COMMAND_SLEEP1 = "睡觉";
    public static readonly string DAYANLU_SLEEP1 = "Sleep";
    public static readonly string COMMAND_ANGRY1 = "生气";
    public static readonly string DAYANLU_ANGRY1 = "Angry";
    public static readonly string COMMAND_SMILE1 = "笑";
    public static readonly string DAYANLU_SMILE1 = "Laugh";
    public static readonly string COMMAND_CRY1 = "哭";
    public static readonly string DAYANLU_CRY1 = "Ku";

    /// <summary> AI读绘本音频参数设置 </summary>
    public static readonly String SPELLWORDAUDIO = "Audio/SpellWord/";
    /// <summary>
    /// The audio folder prefixes end with '/', so a file name can be appended directly: GUILDAUDIO
    /// + "x" gives "Audio/Guide/x".
    /// </summary>
    public static readonly String GUILDAUDIO = "Audio/Guide/";
    public static readonly String READTREE = "Audio/ReadTree/";                     // 阅读树机器音频地址
    public static readonly String MARK = "正";
    /// <summary>
    /// At 16000 samples a second and 16 bits (2 bytes) per sample, one second of a single channel
    /// takes 32,000 bytes.
    /// </summary>
    public static readonly int SAMPLING_RATE = 16000;
    public static readonly int AUDIO_BIT = 16;
    public static readonly int VOICE_TIMEOUT = 20;

    /// <summary> 请求URL设置 </summary>
    public static readonly String ACCOUNTBASE_URL = "https://account.app.example/";   //账号登录URL 
    /// <summary>
    /// BASE_URL and ACCOUNTBASE_URL end with '/', and each path appended to them below starts
    /// without one. DEMO_BASE_URL further down has no trailing slash, and its paths start with '/';
    /// mixing the styles would give a double or missing slash. Static initializers run in textual
    /// order, so these base fields must stay above their users. If they were moved below, they
    /// would still be null when read, and null + "api/..." yields just the relative path.
    /// </summary>
    public static readonly String BASE_URL = "https://api.app.example/";              //请求URL 
    //基于VoidAR_Unity，引擎 版本:1.1.61 申请资料APPKEY APPSECRET
    public static readonly String VOIDAR_KEY = "YOUR_VOIDAR_APP_KEY";
    public static readonly String VOIDAR_SECRET = "YOUR_VOIDAR_APP_SECRET";
    //launcher运营库-账号系统 获取Token
    public static readonly String ACTIVELOGIN_URL = ACCOUNTBASE_URL + "api/v1/activeLogin";
    //launcher运营库-账号系统 Token验证
    public static readonly String USERDATA_URL = ACCOUNTBASE_URL + "api/v1/initUserData";
    //设置启动渠道
    public static readonly String CHANNEL_URL = ACCOUNTBASE_URL + "api/v1/setUserChannel";
    //获取用户昵称和孩子昵称
    public static readonly String DEFAULTCHILD_URL = ACCOUNTBASE_URL + "api/v1/getDefaultChild";

    //获取绘本列表
    public static readonly String GETBOOK_URL = BASE_URL + "api/V3/book/getBookListById";
    //保存阅读进度
    public static readonly String READPROCESS_URL = BASE_URL + "api/V3/book/saveReadingProgressForZip";
    //获取闯关模式数据
    public static readonly String BATTLE_URL = BASE_URL + "api/V3/book/getFightScene";

    //获取视力测试数据
    public static readonly String FAMILYEYE_URL = BASE_URL + "api/V3/family/getEyeModelList";
    //设置视力模式
    public static readonly String FAMILYEYESET_URL = BASE_URL + "api/V3/family/setUserEyeModel";
    //设置消息通知
    public static readonly String MSG_URL = BASE_URL + "api/V3/family/getUserNotification";
    //删除消息通知
    public static readonly String MSGDELETE_URL = BASE_URL + "api/V3/family/delUserNotification";
    //设置语言
    public static readonly String LANGUAGESET_URL = BASE_URL + "api/V3/family/setUserLang";
    //设置数据网络设置
    public static readonly String NETWORKSET_URL = BASE_URL + "api/V3/family/setUserNetWork";
    //设置关于我们
    public static readonly String ABOUTME_URL = BASE_URL + "api/V3/family/aboutUs";
    //兑换激活码
    public static readonly String ACTIVATIONCODE_URL = BASE_URL + "api/V3/order/generalActiveCode";
    //帮助
    public static readonly String HELP_URL = BASE_URL + "api/V3/family/help";
    //鹿钻兑换
    public static readonly String DEERMONEY_URL = BASE_URL + "api/V3/order/buyZipByDeerMoney";
    //激活码兑换
    public static readonly String EXCHANGEACTIVECODE_URL = BASE_URL + "api/V3/order/buyZipByActiveCode";
    //阅读树阅读计划
    public static readonly String READTREELIST_URL = BASE_URL + "api/V3/readplan/getReadPlanList";
    //获取地图数据
    public static readonly String READTREEMAP_URL = BASE_URL + "api/V3/readplan/getMapList";
    //获取推荐阅读计划
    public static readonly String NEWRECOMMENDREADPLAN_URL = BASE_URL + "api/V3/readplan/getRecommendPlanOnPlanList";
    //添加 想读「100」
    public static readonly String WANT_URL = BASE_URL + "api/V3/readplan/recommendToFamily";
    //下载计划绘本
    public static readonly String CHECKDOWNLOADBOOK_URL = BASE_URL + "api/V3/readplan/checkPlanBookOnDownload";
    //阅读完成领取奖励
    public static readonly String READENDAWARD_URL = BASE_URL + "api/V3/readplan/checkReward";
    //今日任务是否完成
    public static readonly String TODAYCOMPLETESTATE_URL = BASE_URL + "api/V3/readplan/checkTodayTask";
    //获取今日任务和进度
    public static readonly String GETNOREADPLAN_URL = BASE_URL + "api/V3/readplan/getTodayTaskOnIndex";
    //获取推荐阅读计划
    public static readonly String GETRECOMMEDPLAN_URL = BASE_URL + "api/V3/readplan/getRecommendPlanOnIndex";
    //获取地图页面的推荐
    public static readonly String GETRECOMMENDPLANONMAP_URL = BASE_URL + "api/V3/readplan/getRecommendPlanOnMap";

    //获取阅读绘本的关卡、时间
    public static readonly String GETSTAGEBOOK_URL = BASE_URL + "api/V3/book/getStageByBookId";
    //保存绘本的关卡上报 按计划
    public static readonly String SAVESTAGEBOOK_URL = BASE_URL + "api/V3/book/saveStageByBookId";
    //保存绘本的关卡上报 非计划
    public static readonly String SAVESTAGEBOOK_URL2 = BASE_URL + "api/V3/book/saveStageByBookId2";

    //阅读树添加2.7
    public static readonly String CHECKH5STATE_URL = BASE_URL + "api/V3/app/checkH5Status";

    //新版本的统计 1.0--3.0
    public static readonly String NEWSTATISTICSURL = BASE_URL + "api/V3/app/appStatistics";

    //保存当前得分    
    public static readonly String SAVESCOREURL = BASE_URL + "api/V3/book/saveScoreByBookId";
    //保存登记和小红花
    public static readonly String SAVERECORDSURL = BASE_URL + "api/V3/book/saveReadingRecords";
    //获取当前星级数据
    public static readonly String GETNEWREADINGURL = BASE_URL + "api/V3/book/getNewReadingRecords";
    //获取绘本星级数据
    public static readonly String GETREADINGFORINDEXURL = BASE_URL + "api/V3/family/getReadingRecordsForIndex";
    //获取历史记录 //从首页裁下来了 
    public static readonly String GETREADINGRECORDSURL = BASE_URL + "api/V3/family/getReadingRecords";

    //获取账户信息
    public static readonly String GETACCOUNTDETAILURL = BASE_URL + "api/V3/order/getAccountDetail";
    //获取排行绘本信息
    public static readonly String GETRANKFORBOOKURL = BASE_URL + "api/V3/family/getRankForBook";
    //所有绘本的排行
    public static readonly String GETRANKFORALLURL = BASE_URL + "api/V3/family/getRankForAll";

    //获取历史记录 今日最优任务index
    public static readonly String GETTODAYYASKONINDEXURL = BASE_URL + "api/V3/readplan/getTodayTaskOnIndex2";
    //获取历史记录 地图的所有礼包
    public static readonly String GETGIFTBOXLISTONMAPURL = BASE_URL + "api/V3/readplan/getGiftBoxListOnMap";
    //获取历史记录 点击地图的礼包
    public static readonly String GETOPENGIFTBOXURL = BASE_URL + "api/V3/readplan/openGiftBoxOnMap";
    //获取历史记录 计划的所有礼包
    public static readonly String GETGIFTBOXLISTONPLANURL = BASE_URL + "api/V3/readplan/getGiftBoxListOnPlan";
    //获取历史记录 点击计划的礼包
    public static readonly String GETOPENGIFTBOXONPLANURL = BASE_URL + "api/V3/readplan/openGiftBoxOnPlan";

    //获取活动信息
    public static readonly String ACTIVITY_URL = BASE_URL + "api/V3/layer/activity";
    //获取帮助
    public static readonly String USERHELP_URL = BASE_URL + "api/V3/layer/help";
    //获取温馨提示
    public static readonly String REGISTERPROMPT_URL = BASE_URL + "api/V3/layer/register";

    //我的配音记录列表 --获取列表
    public static readonly String GETTABINFO_URL = BASE_URL + "api/V3/userVoice/getTabInfo";
    //获取绘本列表集合
    public static readonly String GETDUBBINGLIST_URL = BASE_URL + "api/V3/userVoice/getList";
    //删除配音
    public static readonly String DELETEDUBBING_URL = BASE_URL + "api/V3/userVoice/delVoice";
    //获取绘本详情
    public static readonly String GETDETAILSINFO_URL = BASE_URL + "api/V3/userVoice/getFileList";
    //保存作品
    public static readonly String SAVEZIP_URL = BASE_URL + "api/V3/userVoice/save";
    //分享作品
    public static readonly String DUBBINGSHARE_URL = BASE_URL + "api/V3/userVoice/getShareInfo";
    //获取分享奖励
    public static readonly String SHAREAWARD_URL = BASE_URL + "api/V3/userVoice/getShareReward";
    //保存绘本星级
    public static readonly String SAVEBOOKSTAR_URL = BASE_URL + "api/V3/userVoice/saveBookStar";
    //预测配音星级
    public static readonly String PREDICTBOOKSTAR_URL = BASE_URL + "api/V3/userVoice/predictVoiceStar";

    //对战任务
    public static readonly String GETTASK_URL = BASE_URL + "api/V3/task/getTask";
    //结束任务
    public static readonly String GETTASKRESULT_URL = BASE_URL + "api/V3/task/settleTask";
    // 对战模式:对决
    //保存数据
    public static readonly String SAVEUNITRECORDS_URL = BASE_URL + "api/V3/book/saveUnitRecords";
    //获取记录
    public static readonly String GETUNITRECORDS_URL = BASE_URL + "api/V3/book/getUnitRecords";

    //开发班易用知绘本界面
    public static readonly String SHOWREADINFO = BASE_URL + "api/V3/readplan/show";
    //开发班易用知绘本界面
    public static readonly String SHOWENGLISHBOOKLIST = BASE_URL + "api/V3/readplan/showEnBookList";
    //应用调试状态
    public static readonly String APPDEBUG = BASE_URL + "api/V3/app/appDebug";
    //保存应用调试状态
    public static readonly String SAVEAPPDEBUG = BASE_URL + "api/V3/app/saveDebug";

    //版本检查
    public static readonly String VERSION_URL = GlobalVars.BASE_URL + "api/V3/app/checkUpgrade";

    /// <summary> 绘本查询数据相关 </summary>
    public static readonly String GETBOOKICON_URL = BASE_URL + "api/V2/book/getThumb2ByBookId";                 //绘本头像 不用了 2.0.3
    /// <summary>
    /// The V2 endpoints use the same BASE_URL prefix as the V3 ones and differ only in the version
    /// segment of the path.
    /// </summary>
    public static readonly String GETKEYCODE_URL = BASE_URL + "api/V2/book/checkActiveCode";                    //获取激活码        
    public static readonly String GETGRAPHICALKEYCODE_URL = BASE_URL + "api/V2/book/getCaptcha";                //获取激活码图形码        
    public static readonly String CHECKGRAPHICALKEYCODE_URL = BASE_URL + "api/V2/book/checkCaptcha";            //检查激活码图形码是否正确

    /// <summary> 获取关卡地图数据参数设置 </summary>
    public static readonly String GETLEVELLIST_URL = BASE_URL + "api/V2/game/getGameList";                       //获取游戏关卡列表 
    public static readonly String GETMAP_URL = BASE_URL + "api/V2/game/getLevelListByGameId";                    //获取关卡map地图
    public static readonly String UPLOAD_AUDIO_URL = BASE_URL + "api/V2/book/uploadUserReadAudio";               //上传修改后的阅读录音文件 开启团队检测后调用改接口
    public static readonly String UPLOAD_SCREENSHOT = BASE_URL + "api/V2/app/uploadScreenShot";                  //上传截图
    public static readonly String GETUSERRECORDAUDIO = BASE_URL + "api/V2/book/getUserReadAudio";                //获取测评的录音数据
    public static readonly String GETPROPLIST = BASE_URL + "api/V2/game/getShopList";                            //商店道具
    public static readonly String GETSHOPBUY = BASE_URL + "api/V2/game/buyProps";                                //购买道具
    public static readonly String GETUSERPACK = BASE_URL + "api/V2/game/getUserPack";                            //背包道具
    public static readonly String GETUSERDRESS = BASE_URL + "api/V2/game/getUserDress";                          //获取装备列表
    public static readonly String DRESSPROPS = BASE_URL + "api/V2/game/dressProps";                              //装备道具
    public static readonly String READFINISH = BASE_URL + "api/V2/book/readFinishForBook";                       //打点+只是打点数 还有上报奖励页面
    /// <summary>
    /// FAMILYURL, VIDEOURL, GAMEURL, CUSTOMERSERVICEURL and LOGINURL point at html pages under
    /// BASE_URL rather than at api paths.
    /// </summary>
    public static readonly String FAMILYURL = BASE_URL + "html/v3/family/index.html";                            //家长中心界面
    public static readonly String HIDEMESSAGE = BASE_URL + "api/V2/app/hideH5";                                  //应用是否显示H5网页请求
    /// <summary>
    /// Unlike its neighbours, this one is built on ACCOUNTBASE_URL, the same base as the login and
    /// user-data endpoints.
    /// </summary>
    public static readonly String CHECKTOKEN = ACCOUNTBASE_URL + "api/v1/checkToken";                            //后台控制系统验证token
    public static readonly String DELETEAUDIO = BASE_URL + "api/V2/book/delUserReadAudio";                       //删除录音
    /// <summary>
    /// Ends with '/', so a page name or query can be appended directly.
    /// </summary>
    public static readonly String VIDEOURL = BASE_URL + "html/v3/watch-videos/";                                 //视频播放界面
    public static readonly String GAMEURL = BASE_URL + "html/games/treasure_box/index.html";                     //游戏界面
    public static readonly String FALLDOWNURL = BASE_URL + "api/V2/game/getPrizeByUpgrade";                      //升级奖励
    public static readonly String PAGEFINISH = BASE_URL + "api/V2/book/readFinishForPage";                       //录制完成页面上报奖励
    public static readonly String READTIME = BASE_URL + "api/V2/book/countReadTime";                             //统计时长
    public static readonly String RECOMMENDINFO = BASE_URL + "api/V2/book/getRecommendBookForMap";               //地图信息
    public static readonly String GETBOOKAUDIO = BASE_URL + "api/V2/book/getBookAudioByBookId";                  //获取阅读绘本音频接口（支持传多个book_id）
    public static readonly String GETMAPPANEL = BASE_URL + "api/V2/game/getTabMsg";                              //进入地图界面的数据信息，闯关记录，默认首页推荐绘本，下载或者进入绘本跳转阅读界面
    public static readonly String CUSTOMERSERVICEURL = BASE_URL + "html/v3/customerService/index.html";          //客服界面
    public static readonly String LOGINURL = BASE_URL + "html/v3/login_regist/login.html";                       //登陆注册系统
    public static readonly String DOWNLOADBOOKURL = BASE_URL + "api/V2/book/downloadZip";                        //绘本下载
    /// <summary>
    /// This V2 statistics path exists alongside NEWSTATISTICSURL on the V3 path; they are separate
    /// endpoint strings.
    /// </summary>
    public static readonly String STATISTICSURL = BASE_URL + "api/V2/statistics/appStatistics";                  //统计上报
    /// <summary>
    /// The two order endpoints use the V3 path, although they sit among V2 entries.
    /// </summary>
    public static readonly String CREATEORDER_URL = BASE_URL + "api/V3/order/createOrder";                       //创建订单 ，支持支付渠道
    public static readonly String CREATE_DIYORDER_URL = BASE_URL + "api/V3/order/rechargeForDiy";                //创建DIY订单 ，支持支付渠道

    /// <summary> 文字模式评分数据提交到服务器 </summary>
    public static readonly String SETSCORE_URL = BASE_URL + "api/V3/ai/setScore2";                               //文字模式评分


    /// <summary> 全局脚本Const声明 </summary>
    public static readonly int WWW_LIMIT = 3;                                     //尝试从服务器请求资源limit次数 超过3次停止从服务器请求回来 改为加载本地文件资源优先
    /// <summary>
    /// A float count of seconds, set apart from WWW_LIMIT, which counts attempts.
    /// </summary>
    public static readonly float WWW_TIMEOUT = 10.0f;                               //从服务器请求资源timeout时间 超过10s加载本地文件资源 
    /// <summary>
    /// Not readonly, so it can be changed at run time. 3600 equals NUM_SIXTY * NUM_SIXTY, one hour.
    /// </summary>
    public static float TOKEN_TIMEOUT = 3600.0f;                            //token有效期 3600s 超过时间重新登录获取 

    /// <summary>  WWW 加载本地文件资源标记</summary>
    public static readonly string LOCAL_FILE_STARTWITH = "file://";

    /// <summary> 少儿英语课地址参数 </summary>
    public static readonly String DEMO_BASE_URL = "https://demo.app.example:9000";

    /// <summary> 进入少儿课主界面 </summary>
    public static readonly String DEMO_MAIN_URL = DEMO_BASE_URL + "/api/index";
    /// <summary> 进入视频介绍界面 </summary>
    public static readonly String DEMO_VIDEO_URL = DEMO_BASE_URL + "/api/video/detail";
    /// <summary> 进入视频配音界面 </summary>
    public static readonly String DEMO_VIDEODUBBING_URL = DEMO_BASE_URL + "/api/video/dubbing";
    /// <summary> 视手机端配音 </summary>
    public static readonly String DEMO_DUBBINGUPLOAD_URL = DEMO_BASE_URL + "/api/video/dubbingUpload";
    /// <summary> 展示我的配音 </summary>
    public static readonly String DEMO_RECORDLIST_URL = DEMO_BASE_URL + "/api/user/recordList";
    /// <summary> 删除我的配音 </summary>
    public static readonly String DEMO_DELETERECORD_URL = DEMO_BASE_URL + "/api/user/deleteRecord";
    /// <summary> 展示作品详情界面 </summary>
    public static readonly String DEMO_RECORDDETAIL_URL = DEMO_BASE_URL + "/api/user/recordDetail";
    /// <summary> 进入绑定界面 </summary>
    public static readonly String DEMO_USERINIT_URL = DEMO_BASE_URL + "/api/user/init";
    /// <summary> 绑定获取城市地区 </summary>
    public static readonly String DEMO_GETCITY_URL = DEMO_BASE_URL + "/api/getCity";
    /// <summary> 绑定获取学校 </summary>
    public static readonly String DEMO_GETSCHOOL_URL = DEMO_BASE_URL + "/api/getSchool";
    /// <summary> 绑定 发送短信验证 </summary>
    public static readonly String DEMO_SENDSMS_URL = DEMO_BASE_URL + "/api/sendSms";
    /// <summary> 绑定 提交数据 </summary>
    public static readonly String DEMO_BIND_URL = DEMO_BASE_URL + "/api/user/bind";
    /// <summary> 等级选课获取所有的课 </summary>
    public static readonly String DEMO_GETALLLevel_URL = DEMO_BASE_URL + "/api/getAllLevel";
    /// <summary> 等级选课提交选课 </summary>
    public static readonly String DEMO_SETLevel_URL = DEMO_BASE_URL + "/api/user/setLevel";
    /// <summary> 是否可以配音 </summary>
    public static readonly String DEMO_ISENABLEDUBBING_URL = DEMO_BASE_URL + "/api/user/isEnableDubbing";
    /// <summary> 作品打分 </summary>
    public static readonly String DEMO_PRERANK_URL = DEMO_BASE_URL + "/api/user/preRank";
    /// <summary> 前作实物 </summary>
    public static readonly String DEMO_GETPLAYVIDEO_URL = DEMO_BASE_URL + "/api/video/getPreVideo";


}
