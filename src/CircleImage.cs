using UnityEngine.UI;

/// <summary>
/// 圆形图片：按圆形显示的Image，用于头像
/// </summary>
public class CircleImage : Image
{
}
