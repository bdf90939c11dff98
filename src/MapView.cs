/*
 * Runs the scrolling level map screen. The app hands a JSON payload to SetInfo. After an optional
 * first-visit voice line, that payload is unpacked into the shared MapModel, the map image is
 * sized and scrolled, a MapItem gets the level list, the player's Spine figure is dressed, and the
 * figure is placed one second later. Most state lives in Singleton<MapModel>, and Awake fills it
 * with references to this view's objects, so Awake must run before SetInfo. Network replies either
 * dress the player or open the fall-down panel. OnDisable hands the shared Spine figure back to
 * its own parent.
 */
#region 引用命名
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Timers;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#endregion

public class MapView : MonoBehaviour 
{
    #region 变量定义
    /// <summary>
    /// Original parent of the player Spine; OnDisable reparents MapModel.SpineRect back here.
    /// </summary>
    private Transform SpineParent;
    private SpineTool spineTool;
    private Button ReturnBtn;
    private RectTransform SliderObjRect;
    private Image MapIcon;
    private GameObject LevelObj;
    private GameObject OtherSpineObj;
    private float OtherSpineX = 90;
    private float OtherSpineY = 50;
    public RectTransform NewImage;
    private Text Name;
    private RectTransform rect;
    private float InitWidth;
    private float InitHeigh;
    public float MapHeight; 
    private string iconUrl;
    /// <summary>
    /// Size of the player Spine rect captured in Awake, so OnDisable can put it back.
    /// </summary>
    private Vector2 InitPlayerSize;
    private JObject jObj;
    private GameObject CompleteEffect;
    /// <summary>
    /// The level_list array from the payload, given both to MapModel.GetUserPos and to
    /// MapItem.SetInfo.
    /// </summary>
    private JArray MapLevelInfo;
    /// <summary>
    /// While true, Update calls MapModel.ShowLevelIconDeal every frame; ContinueShow sets it when
    /// no upgrade is pending, and nothing in this class clears it.
    /// </summary>
    public bool IsShowCurLevel;
    #endregion

    #region 内置函数
    /// <summary>
    /// 初始化界面对象
    /// </summary>
    private void Awake()
    {
        // Awake puts this view's map image, user layer, player Spine, its rect and the
        // other-players holder into MapModel so the model can reach them.
        Singleton<MapModel>.Instance.IsMove = false;

        //初始化页面宽高
        SingletonMonoBehaviour<CanvasSizeManager>.Instance.Init();

        ReturnBtn = transform.Find("ReturnBtn").GetComponent<Button>();
        SliderObjRect = transform.Find("Scroll View/Viewport/Content").GetComponent<RectTransform>();

        //初始化地图图片
        MapIcon = SliderObjRect.transform.Find("Map").GetComponent<Image>();
        Singleton<MapModel>.Instance.SliderObj = MapIcon.gameObject;
        Singleton<MapModel>.Instance.UserParent = SliderObjRect.transform.Find("User");
        NewImage = transform.Find("NewIcon").GetComponent<RectTransform>();
        //初始化主人物Spine
        SpineParent = transform.Find("SpineObj");
        spineTool = transform.Find("SpineObj/SpinePlayer").GetComponent<SpineTool>();
        Singleton<MapModel>.Instance.CurUserSpine = spineTool;
        Singleton<MapModel>.Instance.SpineRect=spineTool.GetComponent<RectTransform>();
        InitPlayerSize = Singleton<MapModel>.Instance.SpineRect.sizeDelta;
        OtherSpineObj = transform.Find("OtherSpineObj").gameObject;
        Singleton<MapModel>.Instance.OtherSpineObj = OtherSpineObj;
        Name = spineTool.transform.Find("Text").GetComponent<Text>();
        // CompleteEffect is looked up only when the map was not entered from a level, so
        // ShowCompleteEffect and HideCompleteEffect need that path; the lookup needs an active
        // object named EffectCamera that has an Effect child.
        if (!Singleton<MapModel>.Instance.IsLevelEntermMap)
        {
            CompleteEffect = GameObject.Find("EffectCamera").transform.Find("Effect").gameObject;
        }
        
        

        rect = GetComponent<RectTransform>();

        //事件监听
        ReturnBtn.onClick.AddListener(OnClickReturn);

        SingletonMonoBehaviour<CanvasSizeManager>.Instance.Init();
        

        //存储当前地图页面
        Singleton<MapModel>.Instance.mapView=this;
    }

    private void LoadHtmlGame()
    {
        // Only asks MethodManager to close the AI.
        SingletonMonoBehaviour<MethodManager>.Instance.CloseAI();
    }

    IEnumerator WaitLoadGame()
    {
        // Reached three seconds after ContinueShow takes the mini-game branch while
        // GlobalVars.IsHide is false.
        yield return new WaitForSeconds(3f);
        LoadHtmlGame();
    }
    #endregion

    #region APP调用
    /// <summary>
    /// App调用设置地图信息
    /// </summary>
    /// <param name="_jObj"></param>
    public void SetInfo(JObject _jObj)
    {
        // The payload is kept in jObj because InitInfo may read it later, after the first-visit
        // audio has finished.
        jObj = _jObj;
        IsNewMap();
    }

    private void InitInfo()
    {
        //地图相关
        Singleton<MapModel>.Instance.CurLevelId = jObj["info"]["my_level"].Value<string>();
        string url = jObj["info"]["map_url"].Value<string>();
        MapHeight = jObj["info"]["map_height"].Value<float>();
        iconUrl = jObj["info"]["user_head_url"].Value<string>();
        Name.text = jObj["info"]["user_nickname"].Value<string>();
        MapLevelInfo = jObj["info"]["level_list"].Value<JArray>();
        
        if (Singleton<MapModel>.Instance.IsLevelEntermMap)
        {
            // game_pass 1 marks every level complete and any other value clears the flag; it is
            // only read when the map was entered from a level.
            if (jObj["info"]["game_pass"].Value<int>() == 1)
            {
                Singleton<MapModel>.Instance.IsLevelAllComplete = true;
            }
            else
            {
                Singleton<MapModel>.Instance.IsLevelAllComplete = false;
            }
        }

        Singleton<MapModel>.Instance.OtherUserInfo = jObj["info"]["other_user_list"].Value<JArray>();

        // GetUserPos gets the level list before LoadMap, which scrolls by MapModel.CurLevelPosY.
        Singleton<MapModel>.Instance.GetUserPos(MapLevelInfo);
        LoadMap();

        // The return button is only shown when the map was opened from a level.
        if(Singleton<MapModel>.Instance.IsLevelEntermMap)
            ReturnBtn.gameObject.SetActive (true);
        else
            ReturnBtn.gameObject.SetActive (false);

        

        StartCoroutine(WaitLoadSpine());


        //加载主人物形象信息
        if(Singleton<EquipmentInfoModel>.Instance.InitPropDic.Count > 0)
        {
            foreach(KeyValuePair<string,string> dic in Singleton<EquipmentInfoModel>.Instance.InitPropDic)
            {
                spineTool.DressUp(dic.Key,dic.Value);
            }
        }
        else
        {
            SingletonMonoBehaviour<NetManager>.Instance.GetCurUserEquInfo(GetServerUserDataCall);
        }


        DebugLogManager.DebugInfo("地图是否升级=="+Singleton<MapModel>.Instance.IsUpgrade);

        // With an upgrade pending, nothing here calls ContinueShow.
        if (!Singleton<MapModel>.Instance.IsUpgrade)
        {
            ContinueShow();
        }
    }
    #endregion

    #region Load
    private void LoadMap()
    {
        // A cached sprite from MapModel takes priority over MapModel.MapSprite; afterwards
        // MapSprite, not the chosen sprite, is passed to AddMapDic.
        if (Singleton<MapModel>.Instance.GetCacheMapDic() != null)
        {
            DebugLogManager.DebugInfo("关卡地图从缓存中加载");
            MapIcon.sprite = Singleton<MapModel>.Instance.GetCacheMapDic();
        }
        else
        {
            DebugLogManager.DebugInfo("关卡地图从服务器加载");

            MapIcon.sprite = Singleton<MapModel>.Instance.MapSprite;
        }


        MapIcon.gameObject.SetActive(true);
        // The image is stretched to the canvas width and the payload's map height; the content
        // rect gets that height with a zero width delta, so the scroll view covers the whole map.
        MapIcon.rectTransform.sizeDelta = new Vector2(SingletonMonoBehaviour<CanvasSizeManager>.Instance.GetCanvasWidth(), MapHeight);
        SliderObjRect.sizeDelta = new Vector2(0, MapHeight);
        GetCurMapPos();
        LoadMapCompanent();

        //添加到字典
        Singleton<MapModel>.Instance.AddMapDic(Singleton<MapModel>.Instance.MapSprite);
    }

    private void LoadMapCompanent()
    {
        //挂载组件
        MapItem item = MapIcon.GetComponent<MapItem>();
        if (item == null)
        {
            item = MapIcon.gameObject.AddComponent<MapItem>();
        }

        item.SetInfo(MapLevelInfo);
    }

    /// <summary>
    /// Same layout steps as LoadMap, but from a downloaded texture: it builds a full-size sprite
    /// with a centred pivot and caches that sprite.
    /// </summary>
    private void LoadMapCallBack(WWW www)
    {
        DebugLogManager.DebugInfo("加载已下载的地图");
        Texture2D texture = www.texture;
        Sprite spr = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        MapIcon.sprite = spr;
        MapIcon.gameObject.SetActive(true);
        MapIcon.rectTransform.sizeDelta = new Vector2(SingletonMonoBehaviour<CanvasSizeManager>.Instance.GetCanvasWidth(), MapHeight);
        
        SliderObjRect.sizeDelta = new Vector2(0, MapHeight);
        GetCurMapPos();

        LoadMapCompanent();


        //添加到缓存中
        Singleton<MapModel>.Instance.AddMapDic(spr);

        DebugLogManager.DebugInfo("地图加载完成");
    }

    /// <summary>
    /// Steps i one canvas height at a time until CurLevelPosY is at or above MapHeight minus i
    /// canvas heights, then scrolls the content there, clamped at 0. With MapHeight 3000 and canvas
    /// 1000: CurLevelPosY 2500 stops at i=1 and scrolls to 2000; 1500 fails at 2000, stops at i=2
    /// and scrolls to 1000; 200 reaches i=3, gets 0 and scrolls to 0.
    /// </summary>
    private void GetCurMapPos(int i=1)
    {
        if (Singleton<MapModel>.Instance.CurLevelPosY >= MapHeight - SingletonMonoBehaviour<CanvasSizeManager>.Instance.GetCanvasHeight()*i)
        {
            if (MapHeight - SingletonMonoBehaviour<CanvasSizeManager>.Instance.GetCanvasHeight() * i <= 0)
            {
                SliderObjRect.anchoredPosition3D = new Vector3(0, 0,0);
            }
            else
            {
                SliderObjRect.anchoredPosition3D = new Vector3(0, MapHeight - SingletonMonoBehaviour<CanvasSizeManager>.Instance.GetCanvasHeight() * i,0);
            }
        }
        else
        {
            i++;
            GetCurMapPos(i);
        }
    }

    private void IsNewMap()
    {
        DebugLogManager.DebugInfo("是否第一次进入地图="+GlobalVars.IsFristEntryMap);
        // On the first entry, a guide voice line plays and InitInfo waits for its end callback;
        // otherwise the map builds at once.
        if (GlobalVars.IsFristEntryMap)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.LocalAudioCallBack(GlobalVars.GUILDAUDIO + "read20", WaitNewMapAudioEnd);
        }
        else
        {
            InitInfo();
        }
    }

    private void WaitNewMapAudioEnd()
    {
        InitInfo();
    }

    /// <summary>
    /// With an upgrade pending, it either takes the mini-game path or requests fall-down rewards
    /// for the current game and level. The mini-game path runs a delayed CloseAI when
    /// GlobalVars.IsHide is false and otherwise moves the Spine at once. Without an upgrade, it
    /// only turns on the per-frame level icon handling.
    /// </summary>
    public void ContinueShow()
    {
        if (Singleton<MapModel>.Instance.IsUpgrade)
        {
            if (Singleton<MapModel>.Instance.IsEntryGame)
            {
                if (!GlobalVars.IsHide)
                {
                    DebugLogManager.DebugInfo("加载小游戏页面");
                    StartCoroutine(WaitLoadGame());
                }
                else
                {
                    Singleton<MapModel>.Instance.GetSpineMove();
                }
            }
            else
            {
                SingletonMonoBehaviour<NetManager>.Instance.GetFallDownInfo(Singleton<MapModel>.Instance.CurGameId, Singleton<MapModel>.Instance.CurLevelId, GetFallDownDataCall);
            }
        }
        else
        {
            DebugLogManager.DebugInfo("展示当前关卡图标");

            IsShowCurLevel = true;
        }
    }

    private void Update()
    {
        if(IsShowCurLevel)
        {
            Singleton<MapModel>.Instance.ShowLevelIconDeal();
        }
    }

    public void ShowCompleteEffect()
    {
        // The effect stays on while read30 plays; the end callback hides it, plays read29 and
        // opens the gain panel.
        SingletonMonoBehaviour<AudioManager>.Instance.LocalAudioCallBack(GlobalVars.GUILDAUDIO + "read30", HideCompleteEffect);
        CompleteEffect.SetActive(true);
    }

    private void HideCompleteEffect()
    {
        CompleteEffect.SetActive(false);
        SingletonMonoBehaviour<AudioManager>.Instance.LocalAudioCallBack(GlobalVars.GUILDAUDIO + "read29", null);
        Singleton<PanelManager>.Instance.OpenPanel(UIPanelType.GainPanel);
    }
    #endregion

    #region 地图显示初始化
    /// <summary>
    /// Puts the shared player Spine back under SpineParent at position zero, with the size from
    /// Awake and active, so the next map starts from the layout Awake saw; other players' figures
    /// are reset through InitOtherUserParent.
    /// </summary>
    private void OnDisable()
    {
        //重置主人物父节点
        Singleton<MapModel>.Instance.SpineRect.SetParent(SpineParent);
        Singleton<MapModel>.Instance.SpineRect.anchoredPosition3D = Vector3.zero;
        Singleton<MapModel>.Instance.SpineRect.sizeDelta = InitPlayerSize;
        Singleton<MapModel>.Instance.SpineRect.gameObject.SetActive(true);
        Singleton<MapModel>.Instance.InitOtherUserParent();
    }
    #endregion

    #region 小游戏交互事件
    /// <summary>
    /// The string argument is ignored; a return from the mini game only asks MapModel to move the
    /// player Spine.
    /// </summary>
    public void gameReturn(string str)
    {
        DebugLogManager.DebugInfo("接收gameReturn");
        Singleton<MapModel>.Instance.GetSpineMove();
    }
    #endregion

    #region Spine相关
    /// <summary>
    /// After one second, places the player at the current level, or at LastLevelPos when an upgrade
    /// is pending, then shows the figures.
    /// </summary>
    IEnumerator WaitLoadSpine()
    {
        yield return new WaitForSeconds(1f);
        if (!Singleton<MapModel>.Instance.IsUpgrade)
        {
            Singleton<MapModel>.Instance.GetSpinePos(Singleton<MapModel>.Instance.CurLevelPos);
        }
        else
        {
            Singleton<MapModel>.Instance.GetSpinePos(Singleton<MapModel>.Instance.LastLevelPos);
        }
        Singleton<MapModel>.Instance.ShowSpineObj();
    }
    #endregion

    #region 按钮相关
    private void OnClickReturn()
    {
        // Closing the map panel is all the return button does.
        Singleton<PanelManager>.Instance.ClosePanel(UIPanelType.MapPanel);
    }
    #endregion

    #region 数据获取
    private void GetServerUserDataCall(string text)
    {
        DebugLogManager.DebugInfo(text);
        JObject jObj = JsonConvert.DeserializeObject<JObject>(text);

        // A nonzero errorcode shows the server's msg and leaves the figure undressed.
        if (jObj["errorcode"].Value<int>() != 0)
        {
            SingletonMonoBehaviour<MethodManager>.Instance.OpenErrorInfo(jObj["msg"].Value<string>());
            return;
        }

        JArray jsonarr = jObj["info"].Value<JArray>();

        UpdateUserDress(jsonarr);
    }

    private void UpdateUserDress(JArray info)
    {
        // Each entry is stored in EquipmentInfoModel as well as applied, so the next InitInfo
        // dresses from the cache; an empty array changes nothing.
        if (info.Count > 0)
        {
            for (int i = 0; i < info.Count; i++)
            {
                string body_part = info[i]["body_part"].Value<string>();
                string spine_name = info[i]["spine_name"].Value<string>();
                Singleton<EquipmentInfoModel>.Instance.AddDataInitDic(body_part, spine_name);
                spineTool.DressUp(body_part, spine_name);
            }
        }
    }

    private void GetFallDownDataCall(string text)
    {
        DebugLogManager.DebugInfo(text);
        // FallDownInfo is cleared first, so an error reply or a reply without info leaves no
        // earlier rewards behind.
        Singleton<MapModel>.Instance.FallDownInfo = null;
        JObject jObj = JsonConvert.DeserializeObject<JObject>(text);

        if (jObj["errorcode"].Value<int>() != 0)
        {
            SingletonMonoBehaviour<MethodManager>.Instance.OpenErrorInfo(jObj["msg"].Value<string>());
            return;
        }
        //处理数据
        if (jObj["info"] != null)
        {
            // The panel is opened before its FallDownView is fetched and filled; without an info
            // key, nothing opens.
            JArray info = jObj["info"].Value<JArray>();
            Singleton<MapModel>.Instance.FallDownInfo = info;

            //显示掉落界面
            Singleton<PanelManager>.Instance.OpenPanel(UIPanelType.FallDownPanel);
            FallDownView panel = ResManager.GetInstance().GetCompentForID<FallDownView>(UIPanelType.FallDownPanel);
            panel.SetInfo();
        }
    }
    #endregion

    #region 地图页面接口
    public void SetMapPosForCurMapIndex()
    {

    }
    #endregion
}
