using System.Collections.Generic;

/// <summary>
/// 绘本页码数据：记录已完成录音的页
/// </summary>
public class PageNumModel : Singleton<PageNumModel>
{
    /// <summary>
    /// 已完成录音的页（页码）
    /// </summary>
    private readonly Dictionary<int, bool> DataRecordCompleteDic = new Dictionary<int, bool>();

    /// <summary>
    /// 记下一页录音完成
    /// </summary>
    public void AddDataRecordCompleteDic(int pageIndex)
    {
        DataRecordCompleteDic[pageIndex] = true;
    }
}
