/*
 * Plain data for one card of the drag game, passed to that card's DragManager.
 */
namespace BookReader
{
    /// <summary>
    /// 拖卡游戏的一张卡片：起始位置(x, y)、目标位置(endX, endY)、离目标多近算放对(dis)、卡片音频文件名(audio，在绘本包中)
    /// </summary>
    public class DragCard
    {
        public float x;
        public float y;
        public float endX;
        public float endY;
        public float dis;
        public string audio;
    }
}
