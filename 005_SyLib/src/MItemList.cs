/*
 * A list of expression items kept in the inherited items array and _Count. The constructors set
 * these two directly, so a list can start with a fixed number of slots or wrap an existing array.
 * MMatrix uses the sized form for its cell lists and uses ToArray to copy them.
 */
using torronex;

namespace SyLib
{
    public class MItemList : Collection<MItem>
    {
        public MItemList()
            : base()
        {
        }
        /// <summary>
        /// A list of capacity empty slots, filled by index.
        /// </summary>
        public MItemList(int capacity)
            : base(capacity)
        {
            // Count equals capacity at once, so slots 0 to capacity-1 can be assigned by index
            // without adding.
            this._Count = capacity;
        }
        public MItemList(MItem[] items)
        {
            // The array is taken as it is and not copied, so the list and the caller share it.
            this.items = items;
            this._Count = items.Length;
        }
        public int IndexOf(MItem value)
        {
            // The scan runs from the end, so with duplicates the highest matching index is
            // returned, and -1 when nothing matches.
            for (int i = _Count - 1; i >= 0; i--)
            {
                if (items[i] == value)
                    return i;
            }
            return -1;
        }

        public void AddRange(MItemList Items)
        {
            if (Items == null || Items.Count == 0)
                return;
            if (items == null)
            {
                items = new MItem[Items.Count];
                for (int l = 0, Count = Items.Count; l < Count; l++)
                    items[l] = Items[l];
            }
            else if (_Count + Items.Count > items.Length)
            {
                // The array grows to exactly the size needed, with no spare room: with 3 items in
                // a length-4 array, adding 2 gives a new length-5 array.
                MItem[] items = new MItem[_Count + Items.Count];
                int k = 0;

                for (int l = 0, Count = _Count; l < Count; l++)
                    items[k++] = this.items[l];
                for (int l = 0, Count = Items.Count; l < Count; l++)
                    items[k++] = Items[l];
                this.items = items;
            }
            else
            {
                int k = _Count;
                for (int l = 0, Count = Items.Count; l < Count; l++)
                    items[k++] = Items[l];
            }
            _Count += Items.Count;
        }
        public MItem[] ToArray()
        {
            MItem[] Items = new MItem[_Count];
            for (int i = 0; i < this._Count; i++)
            {
                // The object cast compares references and bypasses any == overload on MItem; empty
                // slots stay null in the copy.
                if ((object)items[i] != null)
                {
                    // Each item is rebuilt through a copy constructor, and matrices stay MMatrix,
                    // whose own constructor copies its cells through ToArray again.
                    if (items[i] is MMatrix)
                        Items[i] = new MMatrix(items[i]);
                    else
                        Items[i] = new MItem(items[i]);
                }
            }
            return Items;
        }

    }
}
