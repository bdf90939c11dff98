using UnityEngine;

/// <summary>
/// 循环列表的一行：UILoopGrid为每个序号调用UpdateItem，子类在其中显示该序号的数据
/// </summary>
public abstract class UILoopGridItem : MonoBehaviour
{
    /// <summary>
    /// 绑定序号为_index的数据；_item为本行物体
    /// </summary>
    public abstract void UpdateItem(int _index, GameObject _item);
}
