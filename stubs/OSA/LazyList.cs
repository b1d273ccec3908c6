// Stands in for OSA's lazy data helpers: LazyList, ILazyListSimpleDataManager with LazyAddItems, and params with an item prefab and lazy data.
using System;
using System.Collections.Generic;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using UnityEngine;

namespace frame8.ScrollRectItemsAdapter.Util
{
    // A list of Count models, each made by the creator on first access.
    public class LazyList<T>
    {
        readonly Func<int, T> m_creator;
        readonly Dictionary<int, T> m_models = new Dictionary<int, T>();

        public LazyList(Func<int, T> newValueCreator, int initialCount = 0)
        {
            m_creator = newValueCreator;
            Count = initialCount;
        }

        public int Count { get; private set; }

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException(nameof(index));
                if (!m_models.TryGetValue(index, out T model))
                    m_models[index] = model = m_creator(index);
                return model;
            }
        }

        public void Clear()
        {
            InitWithNewCount(0);
        }

        public void InitWithNewCount(int newCount)
        {
            m_models.Clear();
            Count = newCount;
        }

        internal void Grow(int count)
        {
            Count += count;
        }
    }

    public interface ILazyListSimpleDataManager<T>
    {
        LazyList<T> Data { get; }
        void Refresh();
    }

    public static class ILazyListSimpleDataManagerExtensions
    {
        // Appends count lazily created models and refreshes the adapter.
        public static void LazyAddItems<T>(this ILazyListSimpleDataManager<T> manager, int count)
        {
            manager.Data.Grow(count);
            manager.Refresh();
        }
    }

    [Serializable]
    public class BaseParamsWithPrefabAndLazyData<T> : BaseParams
    {
        public RectTransform itemPrefab;
        public Func<int, T> NewModelCreator;
        LazyList<T> m_data;

        public LazyList<T> Data
        {
            get { return m_data ?? (m_data = new LazyList<T>(i => NewModelCreator(i))); }
        }
    }
}
