// Stands in for SuperScrollView's LoopListView2 and LoopListViewItem2: builds and shows every item from a template under the ScrollRect's content.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SuperScrollView
{
    public class LoopListViewInitParam { }

    public class LoopListViewItem2 : MonoBehaviour
    {
        public string ItemPrefabName { get; set; }
    }

    public class LoopListView2 : MonoBehaviour
    {
        Func<LoopListView2, int, LoopListViewItem2> _onGetItemByIndex;
        readonly Dictionary<string, GameObject> _templates = new Dictionary<string, GameObject>();
        readonly List<LoopListViewItem2> _shown = new List<LoopListViewItem2>();
        readonly List<LoopListViewItem2> _pool = new List<LoopListViewItem2>();
        Transform _content;

        public int ItemTotalCount { get; private set; }

        /// <summary>
        /// Unlike SuperScrollView, item templates here are the content's own children, matched by
        /// name and hidden, and initParam is ignored.
        /// </summary>
        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex, LoopListViewInitParam initParam = null)
        {
            var scroll = GetComponent<ScrollRect>();
            _content = scroll != null && scroll.content != null ? scroll.content : transform;
            for (int i = 0; i < _content.childCount; ++i)
            {
                var child = _content.GetChild(i).gameObject;
                _templates[child.name] = child;
                child.SetActive(false);
            }
            _onGetItemByIndex = onGetItemByIndex;
            SetListItemCount(itemTotalCount);
        }

        public void SetListItemCount(int itemCount, bool resetPos = true)
        {
            ItemTotalCount = itemCount;
            RefreshAllShownItem();
        }

        /// <summary>
        /// Every item in the whole count is built and kept active, not only the visible ones as
        /// SuperScrollView does, and SetListItemCount ignores resetPos.
        /// </summary>
        public void RefreshAllShownItem()
        {
            foreach (var item in _shown)
            {
                item.gameObject.SetActive(false);
                _pool.Add(item);
            }
            _shown.Clear();
            for (int i = 0; i < ItemTotalCount; ++i)
            {
                var item = _onGetItemByIndex(this, i);
                if (item == null)
                    continue;
                item.transform.SetAsLastSibling();
                _shown.Add(item);
            }
        }

        public LoopListViewItem2 NewListViewItem(string itemPrefabName)
        {
            var item = _pool.Find(x => x.ItemPrefabName == itemPrefabName);
            if (item != null)
            {
                _pool.Remove(item);
            }
            else
            {
                GameObject template;
                if (!_templates.TryGetValue(itemPrefabName, out template))
                {
                    Debug.LogError("LoopListView2: no item template " + itemPrefabName);
                    return null;
                }
                var go = Instantiate(template, _content);
                item = go.GetComponent<LoopListViewItem2>();
                if (item == null)
                    item = go.AddComponent<LoopListViewItem2>();
                item.ItemPrefabName = itemPrefabName;
            }
            item.gameObject.SetActive(true);
            return item;
        }
    }
}
