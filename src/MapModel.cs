/*
 * Holds the state shared between the level map view and the level games, and drives the characters
 * on the map. OpenMapUI requests map data. MapCallBack downloads the map image if none is cached
 * for the game, then opens MapPanel and hands the data to MapView.SetInfo. GetUserPos must run
 * with the level list before the position, move and other-user methods, because they all look up
 * levels in that stored list. The walking animation runs as a coroutine on mapView and returns
 * control through mapView.ContinueShow.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 地图数据与地图上的人物：地图图片缓存、关卡位置、主人物的位置与移动、其他用户的形象。
/// 关卡位置取自level_list每项的pos_x、pos_y（距地图左边、上边的像素，与MapItem摆放图标一致），关卡号为level_no；
/// 其他用户（other_user_list）每项用level_no定位、user_nickname显示名字。
/// </summary>
public class MapModel : Singleton<MapModel>
{
    public JArray NoPassInfo;
    public bool IsMove;
    public GameObject SliderObj;
    public Transform UserParent;
    public SpineTool CurUserSpine;
    public RectTransform SpineRect;
    public GameObject OtherSpineObj;
    public bool IsLevelEntermMap;
    public MapView mapView;
    public string CurLevelId;
    public bool IsLevelAllComplete;
    public JArray OtherUserInfo;
    public bool IsUpgrade;
    public Sprite MapSprite;
    public float CurLevelPosY;
    public bool IsEntryGame;
    public string CurGameId;
    public Vector3 CurLevelPos;
    public Vector3 LastLevelPos;
    public JArray FallDownInfo;

    /// <summary>
    /// 主人物从上一关走到当前关所用的秒数
    /// </summary>
    private const float SpineMoveTime = 1f;

    /// <summary>
    /// 游戏ID → 已加载的地图图片
    /// </summary>
    private Dictionary<string, Sprite> mapDic = new Dictionary<string, Sprite>();
    /// <summary>
    /// Set only by GetUserPos and read by every level lookup, so GetUserPos must run first.
    /// </summary>
    private JArray levelList;
    /// <summary>
    /// Holds the copies made by ShowSpineObj so that InitOtherUserParent can destroy them.
    /// </summary>
    private List<GameObject> otherUserObjs = new List<GameObject>();

    private string MapKey
    {
        // A null game id maps to the empty key, because Dictionary throws on a null key.
        get { return CurGameId ?? string.Empty; }
    }

    /// <summary>
    /// 打开关卡地图：关卡游戏设好CurGameId（及IsUpgrade、IsLevelEntermMap、IsEntryGame）后加载MapScene，场景载入时调用
    /// </summary>
    public void OpenMapUI()
    {
        SingletonMonoBehaviour<NetManager>.Instance.GetMapInfo(CurGameId, GlobalVars.MAPLEVELFROM, MapCallBack, IsUpgrade ? 1 : 0);
    }

    /// <summary>
    /// 地图数据（MapView.SetInfo所读的结构）：地图图片（info.map_url）未缓存时先加载，再打开地图界面显示
    /// </summary>
    public void MapCallBack(string str)
    {
        DebugLogManager.DebugInfo("地图数据==" + str);
        JObject jsondata = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str);
        if (jsondata == null)
        {
            return;
        }
        // With a sprite cached for this game the download is skipped. Otherwise the fetched
        // texture becomes MapSprite, pivoted at its centre, before the map opens.
        if (GetCacheMapDic() != null)
        {
            ShowMap(jsondata);
        }
        else
        {
            string mapUrl = jsondata["info"]["map_url"].Value<string>();
            SingletonMonoBehaviour<WWWManager>.Instance.StartCoroutine(SingletonMonoBehaviour<WWWManager>.Instance.FastWWW(mapUrl, www =>
            {
                Texture2D texture = www.texture;
                MapSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                ShowMap(jsondata);
            }));
        }
    }

    private void ShowMap(JObject jsondata)
    {
        Singleton<PanelManager>.Instance.OpenPanel(UIPanelType.MapPanel);
        ResManager.GetInstance().GetCompentForID<MapView>(UIPanelType.MapPanel).SetInfo(jsondata);
    }

    /// <summary>
    /// 由关卡列表求当前关卡与上一关卡的位置（列表中找不到当前关卡时取第一关）
    /// </summary>
    public void GetUserPos(JArray levelList)
    {
        this.levelList = levelList;
        int index = GetLevelIndex(CurLevelId);
        CurLevelPos = GetLevelPos(index);
        // CurLevelPosY keeps the raw, non-negated pos_y of the current level.
        CurLevelPosY = levelList[index]["pos_y"].Value<float>();
        // On the first level, or on a level that is not found, the previous position equals the
        // current one, so the walk stays in place.
        LastLevelPos = GetLevelPos(index > 0 ? index - 1 : index);
    }

    /// <summary>
    /// 当前游戏已缓存的地图图片，没有时为null
    /// </summary>
    public Sprite GetCacheMapDic()
    {
        Sprite sprite;
        mapDic.TryGetValue(MapKey, out sprite);
        return sprite;
    }

    /// <summary>
    /// 缓存当前游戏的地图图片
    /// </summary>
    public void AddMapDic(Sprite sprite)
    {
        if (sprite != null)
        {
            mapDic[MapKey] = sprite;
        }
    }

    /// <summary>
    /// 主人物从上一关走到当前关；走完后升级结束，地图标出当前关卡
    /// </summary>
    public void GetSpineMove()
    {
        // A call made while a walk is running is ignored until SpineMove clears IsMove.
        if (IsMove)
        {
            return;
        }
        IsMove = true;
        mapView.StartCoroutine(SpineMove());
    }

    private IEnumerator SpineMove()
    {
        float time = 0;
        while (time < SpineMoveTime)
        {
            time += Time.deltaTime;
            // Vector3.Lerp clamps its fraction to 1, so the last frame, where time passes
            // SpineMoveTime, lands exactly on CurLevelPos; at 0.5 s the character is halfway.
            SpineRect.anchoredPosition3D = Vector3.Lerp(LastLevelPos, CurLevelPos, time / SpineMoveTime);
            yield return null;
        }
        IsMove = false;
        IsUpgrade = false;
        mapView.ContinueShow();
    }

    /// <summary>
    /// 新图标（NewIcon）跟随当前关卡的图标
    /// </summary>
    public void ShowLevelIconDeal()
    {
        Transform icon = null;
        foreach (Transform child in SliderObj.transform)
        {
            // Without a break, the last active child with the matching name is the one used.
            if (child.name == "Level_" + CurLevelId && child.gameObject.activeSelf)
            {
                icon = child;
            }
        }
        if (icon == null)
        {
            // If no active icon exists for the current level, the marker is hidden.
            mapView.NewImage.gameObject.SetActive(false);
            return;
        }
        mapView.NewImage.position = icon.position;
        mapView.NewImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// 移除地图上其他用户的形象
    /// </summary>
    public void InitOtherUserParent()
    {
        foreach (GameObject obj in otherUserObjs)
        {
            Object.Destroy(obj);
        }
        otherUserObjs.Clear();
    }

    /// <summary>
    /// 把主人物放到地图上的位置
    /// </summary>
    public void GetSpinePos(Vector3 pos)
    {
        // Passing false keeps local values, so the anchored position below is relative to
        // UserParent.
        SpineRect.SetParent(UserParent, false);
        SpineRect.anchoredPosition3D = pos;
    }

    /// <summary>
    /// 显示主人物与其他用户的形象（其他用户由OtherSpineObj复制，放在各自关卡上）；升级时接着走升级流程
    /// </summary>
    public void ShowSpineObj()
    {
        CurUserSpine.gameObject.SetActive(true);

        // Old copies are destroyed first so that repeated calls do not stack characters.
        InitOtherUserParent();
        // The template stays hidden, and each copy is activated only after its name and position
        // are set.
        OtherSpineObj.SetActive(false);
        for (int i = 0; i < OtherUserInfo.Count; i++)
        {
            GameObject other = Object.Instantiate(OtherSpineObj, UserParent);
            // A user whose level_no is not in the list is placed on the first level.
            other.transform.localPosition = GetLevelPos(GetLevelIndex(OtherUserInfo[i]["level_no"].Value<string>()));
            other.transform.Find("Text").GetComponent<Text>().text = OtherUserInfo[i]["user_nickname"].Value<string>();
            other.SetActive(true);
            otherUserObjs.Add(other);
        }

        if (IsUpgrade)
        {
            mapView.ContinueShow();
        }
    }

    private int GetLevelIndex(string levelNo)
    {
        for (int i = 0; i < levelList.Count; i++)
        {
            if (levelList[i]["level_no"].Value<string>() == levelNo)
            {
                return i;
            }
        }
        // This is the fallback for a missing level number, so callers end up using the first
        // level.
        return 0;
    }

    private Vector3 GetLevelPos(int index)
    {
        // Uses the same conversion as MapItem: a level at pos_x 120, pos_y 300 gives (120, -300,
        // 0).
        return new Vector3(levelList[index]["pos_x"].Value<float>(), -levelList[index]["pos_y"].Value<float>(), 0);
    }
}
