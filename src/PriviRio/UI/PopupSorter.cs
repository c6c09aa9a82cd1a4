using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PriviRio.UI
{
    /// <summary>
    /// Sorting layers of the popup layer, from the bottom up.
    /// </summary>
    public enum PopupSortingLayer
    {
        Widget,
        Dialog,
        Message,
        Loading
    }

    /// <summary>
    /// Orders the registered children of the popup layer by sibling index: by sorting layer, then
    /// sortingOrder, then natural index (the position in the layer's list, which starts as
    /// registration order). Registered children end up above unregistered siblings.
    /// </summary>
    public class PopupSorter
    {
        private class Entry
        {
            public RectTransform child;
            public PopupSortingLayer layer;
            public int sortingOrder;
        }

        private readonly RectTransform _layer;
        // Keyed in layer order; a child's natural index is its position in its layer's list.
        private readonly SortedDictionary<PopupSortingLayer, List<Entry>> _lists = new SortedDictionary<PopupSortingLayer, List<Entry>>();

        public PopupSorter(RectTransform layer)
        {
            _layer = layer;
        }

        /// <summary>
        /// Registering again updates layer and order; the natural index is kept unless the layer
        /// changes, in which case the child goes to the end of its new layer.
        /// </summary>
        public void RegisterChild(RectTransform child, PopupSortingLayer layer, int sortingOrder)
        {
            Entry entry = Find(child);
            if (entry != null && entry.layer != layer)
            {
                ListOf(entry.layer).Remove(entry);
                entry = null;
            }

            if (entry == null)
            {
                entry = new Entry { child = child, layer = layer };
                ListOf(layer).Add(entry);
            }
            entry.sortingOrder = sortingOrder;
        }

        /// <summary>
        /// Unknown children are ignored.
        /// </summary>
        public void UnregisterChild(RectTransform child)
        {
            Entry entry = Find(child);
            if (entry != null)
                ListOf(entry.layer).Remove(entry);
        }

        /// <summary>
        /// Parallel arrays; unknown children are ignored.
        /// </summary>
        public void SetSortingOrders(RectTransform[] children, int[] sortingOrders)
        {
            for (int i = 0; i < children.Length; i++)
                SetSortingOrder(children[i], sortingOrders[i]);
        }

        public void SetSortingOrder(RectTransform child, int sortingOrder)
        {
            Entry entry = Find(child);
            if (entry != null)
                entry.sortingOrder = sortingOrder;
        }

        /// <summary>
        /// Returns -1 for an unregistered child.
        /// </summary>
        public int LayerNaturalIndexOf(RectTransform child)
        {
            Entry entry = Find(child);
            return entry == null ? -1 : ListOf(entry.layer).IndexOf(entry);
        }

        /// <summary>
        /// Moves the child to naturalIndex in its layer's list, clamped to the list.
        /// </summary>
        public void SetLayerNaturalIndex(RectTransform child, int naturalIndex)
        {
            Entry entry = Find(child);
            if (entry == null)
                return;

            List<Entry> list = ListOf(entry.layer);
            list.Remove(entry);
            list.Insert(Math.Clamp(naturalIndex, 0, list.Count), entry);
        }

        /// <summary>
        /// Destroyed children are dropped; children no longer under the layer are skipped.
        /// </summary>
        public void Sort()
        {
            List<Entry> entries = new List<Entry>();
            foreach (List<Entry> list in _lists.Values)
            {
                list.RemoveAll(e => e.child == null);
                entries.AddRange(list.Where(e => e.child.parent == _layer));
            }

            // Collected in layer order; OrderBy is stable, so equal orders keep the natural index
            // order within each layer.
            foreach (Entry entry in entries.OrderBy(e => e.layer).ThenBy(e => e.sortingOrder))
                entry.child.SetSiblingIndex(_layer.childCount - 1);
        }

        private List<Entry> ListOf(PopupSortingLayer layer)
        {
            List<Entry> list;
            if (!_lists.TryGetValue(layer, out list))
            {
                list = new List<Entry>();
                _lists[layer] = list;
            }
            return list;
        }

        private Entry Find(RectTransform child)
        {
            foreach (List<Entry> list in _lists.Values)
            {
                Entry entry = list.Find(e => ReferenceEquals(e.child, child));
                if (entry != null)
                    return entry;
            }
            return null;
        }
    }
}
