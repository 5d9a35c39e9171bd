/*
 * Implements the whole IList<T> surface on top of four abstract hooks for count, read, write and
 * remove by position, so a derived class only has to map those hooks onto native calls. Search,
 * clearing, copying and enumeration are all built from repeated hook calls, and Count is read
 * again on each step instead of being cached.
 */
using System.Collections.Generic;

namespace Microsoft.Azure.SpatialAnchors
{
    /// <summary>
    /// Internal projected interface type
    /// </summary>
    internal abstract class BasePrivateList<T> : IList<T>
    {
        protected abstract int InternalGetCount();
        protected abstract T InternalGetItem(int index);
        protected abstract void InternalSetItem(int index, T value);
        protected abstract void InternalRemoveItem(int index);
        public int Count => InternalGetCount();
        public bool IsReadOnly => false;
        public T this[int index] { get => InternalGetItem(index); set => InternalSetItem(index, value); }
        /// <summary>
        /// Scans from the front and returns the first match, or -1. A match is an element for which
        /// Comparer&lt;T&gt;.Default.Compare returns 0. For strings this is the culture-sensitive
        /// ordering comparison, not ordinal equality.
        /// </summary>
        public int IndexOf(T item)
        {
            var count = InternalGetCount();
            for (int i = 0; i < count; i++)
            {
                if (Comparer<T>.Default.Compare(item, InternalGetItem(i)) == 0) { return i; }
            }
            return -1;
        }
        public void Insert(int index, T item) { InternalSetItem(index, item); }
        public void RemoveAt(int index) { InternalRemoveItem(index); }

        /// <summary>
        /// Appends by writing at index Count, one past the last element, through the same write
        /// hook the indexer uses.
        /// </summary>
        public void Add(T item) { InternalSetItem(InternalGetCount(), item); }
        /// <summary>
        /// Keeps removing the element at index 0 until the count reads zero, so an empty list makes
        /// no remove calls.
        /// </summary>
        public void Clear() { while (InternalGetCount() > 0) { InternalRemoveItem(0); } }
        public bool Contains(T item) { return (IndexOf(item) >= 0); }
        /// <summary>
        /// Does not check the array's size first, so an array that is too short throws partway
        /// through, after the earlier slots have already been written.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex) { for (var index = 0; index < Count; index++) { array[index + arrayIndex] = this[index]; } }
        public bool Remove(T item) { var index = IndexOf(item); if (index < 0) { return false; } InternalRemoveItem(index); return true; }
        /// <summary>
        /// Count and the indexer are called on every step, so items added or removed during
        /// enumeration change what is yielded.
        /// </summary>
        public IEnumerator<T> GetEnumerator() { for (var i = 0; i < Count; i++) { yield return this[i]; } }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { for (var i = 0; i < Count; i++) { yield return this[i]; } }
    }
}
