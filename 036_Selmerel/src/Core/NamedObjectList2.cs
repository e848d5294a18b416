using System.Collections.ObjectModel;

namespace Selmerel.Core
{
    public class NamedObjectList2<T> : KeyedCollection<string, T> where T : INamed
    {
        protected override string GetKeyForItem(T item)
        {
            return item.Name;
        }

        public bool TryGet(string name, out T value)
        {
            value = default;
            // The base dictionary is created on the first add, so an empty collection returns
            // false here instead of throwing.
            return Dictionary is not null && Dictionary.TryGetValue(name, out value);
        }

        public bool TryAdd(T value)
        {
            // Items are looked up by key, so a different item with an existing name returns
            // false here instead of making Add throw ArgumentException.
            if (GetKeyForItem(value) is { } key ? Contains(key) : Contains(value))
            {
                return false;
            }

            Add(value);
            return true;
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }
    }
}
