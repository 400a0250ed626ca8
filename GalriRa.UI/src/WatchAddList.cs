/*
 * A list that calls a callback after each Add or Insert, passing the whole inner list. Clear,
 * Remove, RemoveAt and the indexer setter change the contents without calling it. Every member
 * forwards to an inner List<T>.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.UI
{
    [ExcludeFromCodeCoverage]
    internal class WatchAddList<T> : IList<T>
    {
        /// <summary>
        /// Receives the inner list itself rather than a copy.
        /// </summary>
        private readonly Action<List<T>> _onAdd;
        private readonly List<T> _internalList;

        public WatchAddList(Action<List<T>> onAdd)
        {
            _onAdd = onAdd;
            _internalList = new List<T>();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _internalList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _internalList.GetEnumerator();
        }

        public void Add(T item)
        {
            _internalList.Add(item);
            // Called after the item is stored, so the callback already sees the new item in the
            // list.
            _onAdd(_internalList);
        }

        public void Clear()
        {
            // Clearing fires no callback, so a watcher sees the emptied list only at the next add.
            _internalList.Clear();
        }

        public bool Contains(T item)
        {
            return _internalList.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _internalList.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            return _internalList.Remove(item);
        }

        public int Count => _internalList.Count;
        
        public bool IsReadOnly => false;

        public int IndexOf(T item)
        {
            return _internalList.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            _internalList.Insert(index, item);
            // An insert at any position counts as an add and fires the callback, as Add does.
            _onAdd(_internalList);
        }

        public void RemoveAt(int index)
        {
            _internalList.RemoveAt(index);
        }

        public T this[int index]
        {
            get => _internalList[index];
            set => _internalList[index] = value;
        }
    }
}
