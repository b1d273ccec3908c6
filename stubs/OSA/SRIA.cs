// Stands in for OSA's (Optimized ScrollView Adapter) SRIA base adapter, params and item views holder; every item gets a view (no recycling).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter
{
    [Serializable]
    public class BaseParams
    {
        // Where the item views go; the adapter's own transform when unset.
        public RectTransform content;
    }

    public abstract class BaseItemViewsHolder
    {
        public RectTransform root;
        public int ItemIndex { get; set; }

        // Instantiates the prefab as this holder's root.
        public virtual void Init(RectTransform rootPrefab, int itemIndex, bool activateRootGameObject = true, bool callCollectViews = true)
        {
            root = (RectTransform)UnityEngine.Object.Instantiate(rootPrefab.gameObject).transform;
            ItemIndex = itemIndex;
            if (activateRootGameObject)
                root.gameObject.SetActive(true);
            if (callCollectViews)
                CollectViews();
        }

        public virtual void CollectViews()
        {
        }
    }

    public abstract class SRIA<TParams, TItemViewsHolder> : MonoBehaviour
        where TParams : BaseParams, new()
        where TItemViewsHolder : BaseItemViewsHolder
    {
        [SerializeField] protected TParams _Params = new TParams();
        protected readonly List<TItemViewsHolder> _VisibleItems = new List<TItemViewsHolder>();
        int m_itemsCount;

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected abstract TItemViewsHolder CreateViewsHolder(int itemIndex);

        protected abstract void UpdateViewsHolder(TItemViewsHolder newOrRecycled);

        // Keeps one views holder per item: creates the missing ones, destroys the extra, then updates all.
        public virtual void ResetItems(int itemsCount, bool contentPanelEndEdgeStationary = false, bool keepVelocity = false)
        {
            // In this stub, contentPanelEndEdgeStationary and keepVelocity are ignored, while OSA
            // uses them to hold the content's end edge in place and to keep the current scroll
            // velocity.
            m_itemsCount = itemsCount;
            RectTransform content = _Params.content != null ? _Params.content : (RectTransform)transform;
            while (_VisibleItems.Count > itemsCount)
            {
                Destroy(_VisibleItems[_VisibleItems.Count - 1].root.gameObject);
                _VisibleItems.RemoveAt(_VisibleItems.Count - 1);
            }
            for (int i = _VisibleItems.Count; i < itemsCount; i++)
            {
                TItemViewsHolder vh = CreateViewsHolder(i);
                vh.root.SetParent(content, false);
                _VisibleItems.Add(vh);
            }
            for (int i = 0; i < itemsCount; i++)
            {
                _VisibleItems[i].ItemIndex = i;
                UpdateViewsHolder(_VisibleItems[i]);
            }
        }

        public void Refresh()
        {
            Refresh(false, false);
        }

        public virtual void Refresh(bool contentPanelEndEdgeStationary, bool keepVelocity = false)
        {
            ResetItems(m_itemsCount, contentPanelEndEdgeStationary, keepVelocity);
        }
    }
}
