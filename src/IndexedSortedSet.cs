/*
 * Keeps the same items in one sorted dictionary per named property, each dictionary ordered by
 * that property's value. The constructor fixes the property names; Add and Remove read each named
 * property from the item by reflection and use its value as the key in that property's dictionary.
 */
using System.Collections.Generic;
using System.Linq;

namespace RENVEVIK
{
    public class IndexedSortedSet<T>
    {
        private Dictionary<string, SortedDictionary<object, object>> indexedLists = new Dictionary<string, SortedDictionary<object, object>>();

        public IndexedSortedSet(string[] indeces)
        {
            foreach (string index in indeces)
            {
                indexedLists.Add(index, new SortedDictionary<object, object>());
            }
        }

        public void Add(T item)
        {
            // Every index is checked before any is changed, so a refused item is left in none.
            if (indexedLists.Any(pair => pair.Value.ContainsKey(typeof(T).GetProperty(pair.Key).GetValue(item, null))))
                throw new System.ArgumentException("An item with the same value on an indexed property has already been added.");
            foreach (KeyValuePair<string, SortedDictionary<object, object>> pair in indexedLists)
            {
                pair.Value.Add(typeof(T).GetProperty(pair.Key).GetValue(item, null), item);
            }
        }

        public void Remove(T item)
        {
            foreach (KeyValuePair<string, SortedDictionary<object, object>> pair in indexedLists)
            {
                pair.Value.Remove(typeof(T).GetProperty(pair.Key).GetValue(item, null));
            }
        }

        public int Count
        {
            get
            {
                return indexedLists.First().Value.Count;
            }
        }
    }
}
