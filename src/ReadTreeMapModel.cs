using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// 阅读树（亲子阅读计划）地图：向服务器取计划的地图数据（与地图界面MapView.SetInfo所读的结构相同），
/// 加载地图图片（info.map_url，已缓存则不再加载）后打开地图界面显示。
/// </summary>
public class ReadTreeMapModel : Singleton<ReadTreeMapModel>
{
    /// <summary>
    /// 打开阅读树地图
    /// </summary>
    /// <param name="type">1：整个计划的地图；其他：当前绘本（GlobalVars.BookId）在计划中的地图</param>
    /// <param name="planId">阅读计划ID</param>
    public void OpenReadTreeMapUI(int type, string planId)
    {
        // 计划即地图，地图图片按计划缓存
        Singleton<MapModel>.Instance.CurGameId = planId;
        string bookId = type == 1 ? "-1" : GlobalVars.BookId;
        SingletonMonoBehaviour<NetManager>.Instance.GeReadTreeMapToServer(planId, bookId, ReadTreeMapCallBack);
    }

    private void ReadTreeMapCallBack(string str)
    {
        DebugLogManager.DebugInfo("阅读树地图数据==" + str);
        JObject jsondata = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str);
        if (jsondata == null)
        {
            return;
        }
        if (Singleton<MapModel>.Instance.GetCacheMapDic() != null)
        {
            ShowMap(jsondata);
        }
        else
        {
            string mapUrl = jsondata["info"]["map_url"].Value<string>();
            SingletonMonoBehaviour<WWWManager>.Instance.StartCoroutine(SingletonMonoBehaviour<WWWManager>.Instance.FastWWW(mapUrl, www =>
            {
                Texture2D texture = www.texture;
                Singleton<MapModel>.Instance.MapSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                ShowMap(jsondata);
            }));
        }
    }

    private void ShowMap(JObject jsondata)
    {
        Singleton<PanelManager>.Instance.OpenPanel(UIPanelType.MapPanel);
        ResManager.GetInstance().GetCompentForID<MapView>(UIPanelType.MapPanel).SetInfo(jsondata);
    }
}
