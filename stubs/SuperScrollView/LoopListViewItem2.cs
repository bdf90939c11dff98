// Stand-in for SuperScrollView's LoopListViewItem2 (the 2.x API the scripts use), a plain stand-in
// written from its callers, not the vendor's code: the script on each list item, with its index, its
// height (its RectTransform's) and the padding below it.
using UnityEngine;

namespace SuperScrollView
{
    public class LoopListViewItem2 : MonoBehaviour
    {
        /// <summary>The prefab this item was made from (null on a prefab itself).</summary>
        internal string prefabName;

        /// <summary>Shown, or handed out by NewListViewItem in the current pass.</summary>
        internal bool inUse;

        /// <summary>The index the list shows this item at.</summary>
        public int ItemIndex { get; set; }

        /// <summary>Kept while the item is reused, so the scripts set their handlers up once.</summary>
        public bool IsInitHandlerCalled { get; set; }

        /// <summary>The item's RectTransform; its height is the item's height.</summary>
        public RectTransform CachedRectTransform { get { return (RectTransform)transform; } }

        /// <summary>The gap below the item; NewListViewItem sets it to the prefab's Padding (0 unless set).</summary>
        public float Padding { get; set; }
    }
}
