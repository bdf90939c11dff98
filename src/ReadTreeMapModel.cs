/// <summary>
/// 阅读树（亲子阅读计划）地图：向服务器取计划的地图数据（与关卡地图同一结构），由MapModel.MapCallBack打开地图界面显示。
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
        // The whole-plan map is requested with book id "-1". Any other type, such as 2, sends
        // GlobalVars.BookId.
        string bookId = type == 1 ? "-1" : GlobalVars.BookId;
        // CurGameId already holds planId when MapModel.MapCallBack handles the reply.
        SingletonMonoBehaviour<NetManager>.Instance.GeReadTreeMapToServer(planId, bookId, Singleton<MapModel>.Instance.MapCallBack);
    }
}
