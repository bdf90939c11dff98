namespace BookReader
{
    /// <summary>
    /// 阅读器中的游戏节点基类（如拖卡游戏），卡片等子物体通过它上报操作结果
    /// </summary>
    public abstract class Node
    {
    }
}
