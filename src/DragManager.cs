/*
 * Makes a card draggable in a card-matching node. Init binds the card's data and parent node, and
 * OnDrag moves the card under the pointer. OnEndDrag either snaps the card back to its start (x,
 * y) or onto its target (endX, endY). Each drop and each press is reported to the parent, which
 * must be a DragCardGame.
 */
using BookReader;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragManager : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerDownHandler
{
    private DragCard dragCard;


    private GameObject drag_icon;
    private RectTransform rect;
    private Vector3 dragPos;
    private Vector3 endPos;
    private Node parentNode;

    private bool isCanDrug = true;

    // Use this for initialization
    public void Init(DragCard drag,Node node)
    {
        // Init must run before any pointer event, since dragCard, rect and parentNode are set only
        // here; calling it again unlocks a placed card.
        dragCard = drag;
        parentNode = node;
        drag_icon = this.gameObject;
        endPos = new Vector3(drag.endX, drag.endY,0);
        rect = this.GetComponent<RectTransform>();
        isCanDrug = true;
    }

    /// <summary>
    /// 拖拽物体
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (!isCanDrug) {
            return;
        }

        // The screen point is projected onto the card's own plane using the press camera; if the
        // projection fails the card stays where it was.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(drag_icon.GetComponent<RectTransform>(), eventData.position, eventData.pressEventCamera, out dragPos))
        {
            drag_icon.transform.position = dragPos;
        }
    }
    /// <summary>
    /// 开始拖拽
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!isCanDrug)
        {
            return;
        }
    }

    /// <summary>
    /// 结束拖拽
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isCanDrug)
        {
            return;
        }
        // Example: a target of (100, 50) and a drop at local (103, 54) give dis = 5, which snaps
        // the card in when dragCard.dis is 5 or more.
        float dis= Vector3.Distance(rect.localPosition,endPos);
        if (dis > dragCard.dis)
        {
            rect.anchoredPosition3D = new Vector3(dragCard.x, dragCard.y, 0);
            (parentNode as DragCardGame).DragResult(false, dragCard.audio);
        }
        else
        {
            rect.anchoredPosition3D = new Vector3(dragCard.endX, dragCard.endY, 0);
            // A placed card stays locked. OnDrag, OnEndDrag and OnPointerDown then ignore it until
            // Init runs again.
            isCanDrug = false;
            (parentNode as DragCardGame).DragResult(true, dragCard.audio);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!isCanDrug)
        {
            return;
        }
        DebugLogManager.DebugInfo("OnPointerDown");
        (parentNode as DragCardGame).ClickCard();
    }
}
