// Stand-in for SuperScrollView's LoopListView2 (the 2.x API the scripts use), a plain stand-in written
// from its callers, not the vendor's code: a top-to-bottom list under "Viewport/Content" that lays its
// items out by their heights and paddings, asks the item callback for the indices inside the viewport,
// makes items from named prefab children ("ItemPrefab0", ...) and reuses them, and moves with a drag.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SuperScrollView
{
    /// <summary>An item's corner, for GetItemCornerPosInViewPort.</summary>
    public enum ItemCornerEnum
    {
        LeftBottom
    }

    /// <summary>InitListView's optional settings; the scripts pass none.</summary>
    public class LoopListViewInitParam
    {
    }

    /// <summary>
    /// The list's geometry: the content is moved up by the scroll offset (content.anchoredPosition.y);
    /// item i's top edge sits at -(sum of the heights and paddings before it) in the content, so in the
    /// viewport (origin at its top-left, y up) an item's bottom edge is at offset - top - height and the
    /// viewport's bottom at -ViewPortSize. A drag moves the offset by delta.y, but at most half the
    /// viewport beyond either end (so some items stay in view); when no drag is under way the offset is
    /// kept between 0 and content height - viewport height.
    /// </summary>
    public class LoopListView2 : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>The height taken for an item that has not been made yet (the default RectTransform height).</summary>
        const float DefaultItemSize = 100f;
        static readonly Vector2 DefaultViewportSize = new Vector2(768, 1024);
        static readonly Vector2 UnsetSize = new Vector2(100, 100);

        public Action mOnBeginDragAction;
        public Action mOnDragingAction;
        public Action mOnEndDragAction;

        RectTransform viewport;
        RectTransform content;
        Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex;
        int itemCount;
        bool initialized, dragging, filling, failed;
        float offset;
        int stopIndex;
        List<LoopListViewItem2> shown = new List<LoopListViewItem2>();
        readonly List<LoopListViewItem2> made = new List<LoopListViewItem2>();
        readonly Dictionary<int, float> sizes = new Dictionary<int, float>();
        readonly Dictionary<string, LoopListViewItem2> prefabs = new Dictionary<string, LoopListViewItem2>();

        void Awake()
        {
            FindViews();
        }

        /// <summary>Each frame the list fills its viewport again, as the real one does (new indices only).</summary>
        void Update()
        {
            if (initialized && !failed) Fill(false);
        }

        /// <summary>The number of items the list shows now.</summary>
        public int ShownItemCount { get { return shown.Count; } }

        /// <summary>The viewport's height (1024 unless the scene sets it).</summary>
        public float ViewPortSize
        {
            get
            {
                FindViews();
                return viewport.rect.height;
            }
        }

        /// <summary>Starts the list with itemTotalCount items at the top and fills the viewport.</summary>
        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex, LoopListViewInitParam initParam = null)
        {
            FindViews();
            foreach (LoopListViewItem2 item in shown) item.inUse = false;
            shown.Clear();
            sizes.Clear();
            this.onGetItemByIndex = onGetItemByIndex;
            FindPrefabs();
            itemCount = Math.Max(0, itemTotalCount);
            stopIndex = itemCount;
            offset = 0;
            initialized = true;
            Refill(false);
        }

        /// <summary>
        /// An item from the prefab of that name (a child object of the list): a free one made before,
        /// else a new copy under the content; it is active and has the prefab's Padding.
        /// </summary>
        public LoopListViewItem2 NewListViewItem(string itemPrefabName)
        {
            FindViews();
            LoopListViewItem2 prefab = Prefab(itemPrefabName);
            LoopListViewItem2 item = made.FirstOrDefault(i => i && !i.inUse && i.prefabName == itemPrefabName);
            if (item == null)
            {
                GameObject copy = Instantiate(prefab.gameObject, content);
                item = copy.GetComponent<LoopListViewItem2>();
                item.prefabName = itemPrefabName;
                made.Add(item);
            }
            item.inUse = true;
            item.Padding = prefab.Padding;
            if (!item.gameObject.activeSelf) item.gameObject.SetActive(true);
            return item;
        }

        /// <summary>The shown item with that index, or null when it is not shown.</summary>
        public LoopListViewItem2 GetShownItemByItemIndex(int itemIndex)
        {
            return shown.FirstOrDefault(i => i.ItemIndex == itemIndex);
        }

        /// <summary>The item's corner in the viewport: x from its left edge, y from its top (0 at the top, -ViewPortSize at the bottom).</summary>
        public Vector3 GetItemCornerPosInViewPort(LoopListViewItem2 item, ItemCornerEnum corner = ItemCornerEnum.LeftBottom)
        {
            FindViews();
            RectTransform rt = item.CachedRectTransform;
            float x = content.anchoredPosition.x + rt.anchoredPosition.x;
            float y = content.anchoredPosition.y + rt.anchoredPosition.y - rt.rect.height;
            return new Vector3(x, y, 0);
        }

        /// <summary>Lays the shown items out again with their current heights.</summary>
        public void OnItemSizeChanged(int itemIndex)
        {
            Refill(false);
        }

        /// <summary>Changes the item count; items past it go, the shown ones stay; resetPos scrolls back to the top.</summary>
        public void SetListItemCount(int itemCount, bool resetPos = true)
        {
            this.itemCount = Math.Max(0, itemCount);
            foreach (int index in sizes.Keys.Where(k => k >= this.itemCount).ToList()) sizes.Remove(index);
            foreach (LoopListViewItem2 item in shown.Where(i => i.ItemIndex >= this.itemCount)) item.inUse = false;
            shown.RemoveAll(i => i.ItemIndex >= this.itemCount);
            if (resetPos) offset = 0;
            Refill(false);
        }

        /// <summary>Asks the item callback again for every shown index.</summary>
        public void RefreshAllShownItem()
        {
            Refill(true);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragging = true;
            mOnBeginDragAction?.Invoke();
        }

        /// <summary>
        /// Moves the content up by delta.y (down when negative), at most half the viewport past either
        /// end, shows the items now inside, then raises mOnDragingAction.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            float slack = ViewPortSize / 2;
            offset = Mathf.Clamp(offset + eventData.delta.y, -slack, MaxOffset() + slack);
            Refill(false);
            mOnDragingAction?.Invoke();
        }

        /// <summary>Raises mOnEndDragAction, then the content springs back inside its bounds at once.</summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            mOnEndDragAction?.Invoke();
            dragging = false;
            Refill(false);
        }

        // ---------- inside ----------

        void FindViews()
        {
            if (viewport != null && content != null) return;
            viewport = (RectTransform)transform.Find("Viewport");
            content = (RectTransform)transform.Find("Viewport/Content");
            if (viewport.sizeDelta == UnsetSize)
            {
                Vector2 own = ((RectTransform)transform).sizeDelta;
                viewport.sizeDelta = own == UnsetSize ? DefaultViewportSize : own;
            }
        }

        /// <summary>Hides and registers the prefabs below the list: objects named "ItemPrefab..." or carrying a LoopListViewItem2 the list did not make.</summary>
        void FindPrefabs()
        {
            var level = new Queue<Transform>();
            level.Enqueue(transform);
            while (level.Count > 0)
            {
                Transform t = level.Dequeue();
                for (int i = 0; i < t.childCount; i++)
                {
                    Transform child = t.GetChild(i);
                    LoopListViewItem2 item = child.GetComponent<LoopListViewItem2>();
                    if (item != null && made.Contains(item)) continue;
                    if (child.name.StartsWith("ItemPrefab") || item != null)
                    {
                        if (!prefabs.ContainsKey(child.name)) Prefab(child.name);
                    }
                    else level.Enqueue(child);
                }
            }
        }

        /// <summary>The prefab of that name: the nearest object of that name below the list (else a new child); it is kept inactive.</summary>
        LoopListViewItem2 Prefab(string name)
        {
            if (prefabs.TryGetValue(name, out LoopListViewItem2 known) && known) return known;
            Transform found = null;
            var level = new Queue<Transform>();
            level.Enqueue(transform);
            while (level.Count > 0 && found == null)
            {
                Transform t = level.Dequeue();
                for (int i = 0; i < t.childCount && found == null; i++)
                {
                    Transform child = t.GetChild(i);
                    if (child.name == name) found = child;
                    else level.Enqueue(child);
                }
            }
            if (found == null) found = transform.Find(name);
            LoopListViewItem2 prefab = found.GetComponent<LoopListViewItem2>() ?? found.gameObject.AddComponent<LoopListViewItem2>();
            found.gameObject.SetActive(false);
            prefabs[name] = prefab;
            return prefab;
        }

        void Refill(bool recallAll)
        {
            failed = false;
            if (initialized) Fill(recallAll);
        }

        /// <summary>Fills the viewport; when that changed the heights so that the offset is out of bounds, once more.</summary>
        void Fill(bool recallAll)
        {
            FillOnce(recallAll);
            if (!dragging && (offset < 0 || offset > MaxOffset())) FillOnce(false);
        }

        /// <summary>
        /// Keeps the offset in bounds (unless dragging), then walks the items from index 0: those above
        /// the viewport are passed by their known heights, those inside are kept if shown, else asked of
        /// the callback until it gives null or the count is reached; the rest go back to the pool.
        /// </summary>
        void FillOnce(bool recallAll)
        {
            if (filling || !initialized) return;
            filling = true;
            try
            {
                shown.RemoveAll(i => !i);
                foreach (LoopListViewItem2 item in shown) sizes[item.ItemIndex] = SizeOf(item);
                if (!dragging) offset = Mathf.Clamp(offset, 0, MaxOffset());
                float top = offset, bottom = offset + ViewPortSize;
                var old = new Dictionary<int, LoopListViewItem2>();
                foreach (LoopListViewItem2 item in shown)
                {
                    if (recallAll) item.inUse = false;
                    else old[item.ItemIndex] = item;
                }
                // Items that have left the viewport are freed first, so the callback can reuse them.
                float pos = 0;
                for (int i = 0; i < itemCount && old.Count > 0; i++)
                {
                    float size = KnownSize(i);
                    if ((pos + size < top || pos > bottom) && old.TryGetValue(i, out LoopListViewItem2 gone))
                    {
                        gone.inUse = false;
                        old.Remove(i);
                    }
                    pos += size;
                }
                var next = new List<LoopListViewItem2>();
                pos = 0;
                stopIndex = itemCount;
                for (int i = 0; i < itemCount && pos <= bottom; i++)
                {
                    float size = KnownSize(i);
                    if (pos + size < top && !old.ContainsKey(i))
                    {
                        pos += size;
                        continue;
                    }
                    if (!old.TryGetValue(i, out LoopListViewItem2 item))
                    {
                        try { item = onGetItemByIndex(this, i); }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                            failed = true;
                            item = null;
                        }
                        if (item == null)
                        {
                            stopIndex = i;
                            break;
                        }
                        item.ItemIndex = i;
                        item.inUse = true;
                    }
                    old.Remove(i);
                    next.Add(item);
                    RectTransform rt = item.CachedRectTransform;
                    rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -pos);
                    size = SizeOf(item);
                    sizes[i] = size;
                    pos += size;
                }
                // Whatever is not shown now (left the viewport, or made by the callback and not returned) goes back to the pool.
                shown = next;
                made.RemoveAll(i => !i);
                foreach (LoopListViewItem2 item in made)
                {
                    item.inUse = shown.Contains(item);
                    if (!item.inUse && item.gameObject.activeSelf) item.gameObject.SetActive(false);
                }
                for (int k = 0; k < shown.Count; k++) shown[k].transform.SetSiblingIndex(k);
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, offset);
                content.sizeDelta = new Vector2(viewport.sizeDelta.x, ContentHeight());
            }
            finally { filling = false; }
        }

        static float SizeOf(LoopListViewItem2 item) { return item.CachedRectTransform.rect.height + item.Padding; }

        float KnownSize(int index) { return sizes.TryGetValue(index, out float size) ? size : DefaultItemSize; }

        float MaxOffset() { return Math.Max(0, ContentHeight() - ViewPortSize); }

        /// <summary>The items' heights and paddings up to the count, or up to where the callback last gave null.</summary>
        float ContentHeight()
        {
            float height = 0;
            for (int i = 0, end = Math.Min(itemCount, stopIndex); i < end; i++) height += KnownSize(i);
            return height;
        }
    }
}
