/*
 * Lays out count cells in a grid of columnCount columns, filling left to right and then top to
 * bottom, and places each cell from the template's size plus padding and spacing. The first call
 * takes the first child that carries a UILoopGridItem as the template and as cell 0. Later calls
 * reuse the cached cells, clone more only when count exceeds them, and hide the rest. Each shown
 * cell is renamed with its index and bound through UpdateItem, and then the grid's height is set
 * to fit.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 列表网格：每个序号一行，自上而下排列，每行由其UILoopGridItem的UpdateItem绑定数据。
/// 行模板为第一个挂有UILoopGridItem的子物体，它本身作为第0行，其余行由它复制。
/// </summary>
public class UILoopGrid : MonoBehaviour
{
    /// <summary>
    /// Cached after the first search, so children are scanned only once. At least one child must
    /// carry a UILoopGridItem, or reading its name throws.
    /// </summary>
    private UILoopGridItem template;
    private string itemName;
    /// <summary>
    /// items[i] is cell i, and items[0] is the template itself.
    /// </summary>
    private List<UILoopGridItem> items = new List<UILoopGridItem>();

    /// <summary>
    /// 初始化列表
    /// </summary>
    /// <param name="count">行数据个数</param>
    /// <param name="columnCount">每行列数</param>
    /// <param name="padding">上、左边距</param>
    /// <param name="spacing">行、列间距</param>
    /// <param name="pageRowCount">一屏的行数：网格高度至少为一屏</param>
    public void Initialize(int count, int columnCount, int padding, int spacing, int pageRowCount)
    {
        if (template == null)
        {
            for (int i = 0; i < transform.childCount && template == null; i++)
            {
                template = transform.GetChild(i).GetComponent<UILoopGridItem>();
            }
            itemName = template.name;
            items.Add(template);
        }

        // Every cell is placed as if it had the template's size.
        Vector2 cellSize = template.GetComponent<RectTransform>().sizeDelta;
        for (int i = 0; i < count; i++)
        {
            if (i >= items.Count)
            {
                GameObject clone = Instantiate(template.gameObject, transform);
                items.Add(clone.GetComponent<UILoopGridItem>());
            }
            UILoopGridItem item = items[i];
            item.name = itemName + i;
            // columnCount must be at least 1, since 0 divides by zero here.
            int row = i / columnCount;
            int column = i % columnCount;
            // Example: padding 10, spacing 5, cell 100x50, columnCount 3 and i 4 give row 1 and
            // column 1, so the cell goes to (10+105, -(10+55)) = (115, -65). y is negative because
            // rows go downward from the top.
            item.GetComponent<RectTransform>().anchoredPosition = new Vector2(padding + column * (cellSize.x + spacing), -(padding + row * (cellSize.y + spacing)));
            item.gameObject.SetActive(true);
            item.UpdateItem(i, item.gameObject);
        }
        // Surplus cells stay in items and are only hidden, so a later larger count reuses them.
        for (int i = count; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }

        // 网格高度容纳全部行，且不少于一屏
        int rowCount = System.Math.Max((count + columnCount - 1) / columnCount, pageRowCount);
        RectTransform rect = GetComponent<RectTransform>();
        // Example: count 7 and columnCount 3 need 3 rows, but pageRowCount 5 gives 5, so the
        // height is padding + 5*(cellSize.y + spacing).
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, padding + rowCount * (cellSize.y + spacing));
    }
}
