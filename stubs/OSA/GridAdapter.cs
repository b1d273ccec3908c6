// Stands in for OSA's grid adapter, grid params and cell views holder; every cell gets a view (no recycling).
using System;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using UnityEngine;

namespace frame8.ScrollRectItemsAdapter.Util.GridView
{
    [Serializable]
    public class GridParams : BaseParams
    {
        public RectTransform cellPrefab;
    }

    public abstract class CellViewsHolder : BaseItemViewsHolder
    {
        public RectTransform views;

        public override void CollectViews()
        {
            base.CollectViews();
            views = GetViews();
        }

        protected virtual RectTransform GetViews()
        {
            return root.Find("Views") as RectTransform;
        }
    }

    public abstract class GridAdapter<TParams, TCellVH> : SRIA<TParams, TCellVH>
        where TParams : GridParams, new()
        where TCellVH : CellViewsHolder, new()
    {
        protected int _CellsCount;

        /// <summary>
        /// Each cell gets its own views holder made from cellPrefab, while OSA's grid makes row
        /// holders that each hold several cells, so here a cell index and a visible item index are
        /// the same.
        /// </summary>
        protected override TCellVH CreateViewsHolder(int itemIndex)
        {
            var vh = new TCellVH();
            vh.Init(_Params.cellPrefab, itemIndex);
            return vh;
        }

        protected override void UpdateViewsHolder(TCellVH newOrRecycled)
        {
            UpdateCellViewsHolder(newOrRecycled);
        }

        protected abstract void UpdateCellViewsHolder(TCellVH viewsHolder);

        public override void Refresh(bool contentPanelEndEdgeStationary, bool keepVelocity = false)
        {
            ResetItems(_CellsCount, contentPanelEndEdgeStationary, keepVelocity);
        }

        // The cell's views holder, or null past the cells shown.
        public virtual TCellVH GetCellViewsHolder(int cellIndex)
        {
            return cellIndex >= 0 && cellIndex < _VisibleItems.Count ? _VisibleItems[cellIndex] : null;
        }
    }
}
