/*
 * Adds SetWidth to RectTransform. Unlike writing sizeDelta.x, it yields the requested width even
 * when the anchors stretch across the parent.
 */
using UnityEngine;

namespace BookReader
{
    /// <summary>
    /// RectTransform扩展方法
    /// </summary>
    public static class RectTransformExtensions
    {
        /// <summary>
        /// 按当前锚点设置宽度
        /// </summary>
        public static void SetWidth(this RectTransform rt, float width)
        {
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        }
    }
}
