// Stand-in for SuperScrollView's demo data source (DataSourceMgr and ItemData, 2.x demo scripts), a
// plain stand-in written from its callers, not the vendor's code: a list of mTotalDataCount items that
// grows by loadCount one second of game time after RequestLoadMoreDataList, and drops checked items.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SuperScrollView
{
    /// <summary>One row of the demo data source.</summary>
    public class ItemData
    {
        /// <summary>Marked for DeleteAllCheckedItem.</summary>
        public bool mChecked;
    }

    public class DataSourceMgr : MonoBehaviour
    {
        static DataSourceMgr current;

        /// <summary>How many items Init makes (0 unless set).</summary>
        public int mTotalDataCount;

        readonly List<ItemData> items = new List<ItemData>();

        /// <summary>
        /// The data source most recently enabled, while it is active; else any active one (else that last
        /// one while it lives); else a new one on an object "DataSourceMgr".
        /// </summary>
        public static DataSourceMgr Get
        {
            get
            {
                if (current == null || !current.isActiveAndEnabled)
                {
                    DataSourceMgr active = FindObjectOfType<DataSourceMgr>();
                    if (active != null) current = active;
                }
                if (current == null) current = new GameObject("DataSourceMgr").AddComponent<DataSourceMgr>();
                return current;
            }
        }

        void Awake()
        {
            Init();
        }

        void OnEnable()
        {
            current = this;
        }

        /// <summary>Makes mTotalDataCount new items in place of the old ones.</summary>
        public void Init()
        {
            items.Clear();
            for (int i = 0; i < mTotalDataCount; i++) items.Add(new ItemData());
        }

        /// <summary>The number of items.</summary>
        public int TotalItemCount { get { return items.Count; } }

        /// <summary>The item at that index, or null when out of range.</summary>
        public ItemData GetItemDataByIndex(int index)
        {
            return index >= 0 && index < items.Count ? items[index] : null;
        }

        /// <summary>After 1 s of game time adds loadCount items, then calls onLoadMoreFinished (stops if this object is deactivated).</summary>
        public void RequestLoadMoreDataList(int loadCount, Action onLoadMoreFinished)
        {
            StartCoroutine(LoadMore(loadCount, onLoadMoreFinished));
        }

        IEnumerator LoadMore(int loadCount, Action onLoadMoreFinished)
        {
            yield return new WaitForSeconds(1f);
            for (int i = 0; i < loadCount; i++) items.Add(new ItemData());
            mTotalDataCount = items.Count;
            onLoadMoreFinished?.Invoke();
        }

        /// <summary>Removes the checked items; true when any was removed.</summary>
        public bool DeleteAllCheckedItem()
        {
            int removed = items.RemoveAll(d => d.mChecked);
            mTotalDataCount = items.Count;
            return removed > 0;
        }
    }
}
