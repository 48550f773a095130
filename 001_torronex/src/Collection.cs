/*
 * Keeps the items in one array whose first _Count slots are in use. The array grows by doubling
 * when an insert finds it full, and it never shrinks. Add and AddRange both go through InsertInto,
 * so growth, the range check and the change event sit in one place. Removing, clearing and
 * MakeFirst shift elements with overlapping Array.Copy calls. Each change, the indexer setter
 * included, raises ItemsChanged once.
 */
using System;

namespace torronex
{
    /// <summary>
    /// A growable list whose storage (items, _Count) derived lists use directly. Add returns the
    /// new item's index, MakeFirst moves an item to the top, and ItemsChanged tells of every change.
    /// </summary>
    public class Collection<T>
    {
        protected T[] items;
        protected int _Count;

        public event EventHandler ItemsChanged;

        public Collection()
            : this(4)
        {
        }

        public Collection(int capacity)
        {
            // A capacity of zero or below still gives a one-slot array.
            items = new T[Math.Max(capacity, 1)];
        }

        public int Count
        {
            get { return _Count; }
        }

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= _Count)
                    throw new ArgumentOutOfRangeException("index");
                return items[index];
            }
            set
            {
                if (index < 0 || index >= _Count)
                    throw new ArgumentOutOfRangeException("index");
                items[index] = value;
                OnItemsChanged();
            }
        }

        public int Add(T item)
        {
            InsertInto(_Count, item);
            // InsertInto at the end has already raised _Count, so the new item sits at _Count - 1.
            return _Count - 1;
        }

        public void AddRange(params T[] values)
        {
            // Each item raises its own ItemsChanged, and a null values array throws.
            foreach (T item in values)
                Add(item);
        }

        public void InsertInto(int index, T item)
        {
            if (index < 0 || index > _Count)
                throw new ArgumentOutOfRangeException("index");
            if (items == null || _Count == items.Length)
            {
                // Doubles the size with 4 as the floor: a full 1-slot array grows to 4 and a full
                // 8-slot array to 16.
                T[] grown = new T[Math.Max(4, _Count * 2)];
                if (items != null)
                    Array.Copy(items, grown, _Count);
                items = grown;
            }
            // Shifts the tail up one slot; when index equals _Count the length is 0 and nothing
            // moves.
            Array.Copy(items, index, items, index + 1, _Count - index);
            items[index] = item;
            _Count++;
            OnItemsChanged();
        }

        public void RemoveAt(int index)
        {
            if (index < 0 || index >= _Count)
                throw new ArgumentOutOfRangeException("index");
            // Lowering _Count first makes _Count - index the exact number of items that follow the
            // removed one.
            _Count--;
            Array.Copy(items, index + 1, items, index, _Count - index);
            // Clears the slot left at the end so the array keeps no stale reference.
            items[_Count] = default(T);
            OnItemsChanged();
        }

        public void Clear()
        {
            if (items != null)
                Array.Clear(items, 0, items.Length);
            _Count = 0;
            OnItemsChanged();
        }

        /// <summary>
        /// Moves the item at index to position 0; the items before it move one place down.
        /// </summary>
        public void MakeFirst(int index)
        {
            // The indexer checks the range; the overlapping copy then moves items 0..index-1 up
            // one, so [a, b, c] with index 2 becomes [c, a, b].
            T item = this[index];
            Array.Copy(items, 0, items, 1, index);
            items[0] = item;
            OnItemsChanged();
        }

        protected void OnItemsChanged()
        {
            if (ItemsChanged != null)
                ItemsChanged(this, EventArgs.Empty);
        }
    }
}
