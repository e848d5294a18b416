// Stand-in for QuaneniaSoftware.Text (utility types), written from the calls this product makes; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.Text.Utility
{
    public interface IKeyedObject { string Key { get; } }

    public interface IServiceLocator
    {
        T GetService<T>() where T : class;
        void RegisterService<T>(T service) where T : class;
        void UnregisterService<T>() where T : class;
    }
    public class StringPropertyChangedEventArgs : EventArgs
    {
        public StringPropertyChangedEventArgs(string oldValue, string newValue) { OldValue = oldValue; NewValue = newValue; }
        public string OldValue { get; }
        public string NewValue { get; }
    }

    public class CollectionChangeEventArgs<T> : EventArgs
    {
        public CollectionChangeEventArgs(int index, T item) { Index = index; Item = item; }
        public int Index { get; }
        public T Item { get; }
    }

    public interface IObservableCollection<T> : IList<T>
    {
        event EventHandler<CollectionChangeEventArgs<T>> ItemAdded;
        event EventHandler<CollectionChangeEventArgs<T>> ItemRemoved;
    }

    public interface IKeyedObservableCollection<T> : IObservableCollection<T> where T : IKeyedObject
    {
        T this[string key] { get; }
        bool Contains(string key);
        int IndexOf(string key);
        bool Remove(string key);
    }

    public class SimpleObservableCollection<T> : Collection<T>, IObservableCollection<T>
    {
        public SimpleObservableCollection() { }
        public SimpleObservableCollection(IEnumerable<T> items) { foreach (var i in items) Add(i); }
        public event EventHandler<CollectionChangeEventArgs<T>> ItemAdding, ItemAdded, ItemRemoving, ItemRemoved;
        public virtual bool IsReadOnly => readOnly;
        bool readOnly;
        protected void SetReadOnlyFlag(bool value) => readOnly = value;
        void Check() { if (IsReadOnly) throw new NotSupportedException("The collection is read-only."); }
        protected virtual void OnItemAdding(int index, T item) => ItemAdding?.Invoke(this, new CollectionChangeEventArgs<T>(index, item));
        protected virtual void OnItemAdded(int index, T item) => ItemAdded?.Invoke(this, new CollectionChangeEventArgs<T>(index, item));
        protected virtual void OnItemRemoving(int index, T item) => ItemRemoving?.Invoke(this, new CollectionChangeEventArgs<T>(index, item));
        protected virtual void OnItemRemoved(int index, T item) => ItemRemoved?.Invoke(this, new CollectionChangeEventArgs<T>(index, item));
        protected override void InsertItem(int index, T item) { Check(); OnItemAdding(index, item); base.InsertItem(index, item); OnItemAdded(index, item); }
        protected override void RemoveItem(int index) { Check(); var item = this[index]; OnItemRemoving(index, item); base.RemoveItem(index); OnItemRemoved(index, item); }
        protected override void SetItem(int index, T item) { RemoveItem(index); InsertItem(index, item); }
        protected override void ClearItems() { Check(); while (Count > 0) RemoveItem(Count - 1); }
        public void AddRange(IEnumerable<T> items) { foreach (var i in items) Add(i); }
    }

    public class SimpleSynchronizedCollection<T> : SimpleObservableCollection<T>
    {
        public SimpleSynchronizedCollection() { }
        public SimpleSynchronizedCollection(IEnumerable<T> items) : base(items) { }
        public object SyncRoot => ((System.Collections.ICollection)this).SyncRoot;
    }

    public class KeyedSynchronizedCollection<T> : SimpleSynchronizedCollection<T>, IKeyedObservableCollection<T> where T : IKeyedObject
    {
        public KeyedSynchronizedCollection() { }
        public T this[string key] { get { int i = IndexOf(key); return i >= 0 ? this[i] : default; } }
        public bool Contains(string key) => IndexOf(key) >= 0;
        public int IndexOf(string key)
        {
            for (int i = 0; i < Count; i++) if (this[i] != null && this[i].Key == key) return i;
            return -1;
        }
        public bool Remove(string key) { int i = IndexOf(key); if (i < 0) return false; RemoveAt(i); return true; }
    }

    public class PropertyDictionary : Dictionary<object, object>, IPropertyDictionary
    {
        public delegate T Creator<T>() where T : class;
        public bool TryGetValue<T>(object key, out T value)
        {
            if (base.TryGetValue(key, out object o) && o is T t) { value = t; return true; }
            value = default; return false;
        }
        public T GetOrCreateSingleton<T>(object key, Creator<T> creator) where T : class
        {
            if (!TryGetValue(key, out T value)) this[key] = value = creator();
            return value;
        }
    }

    public enum OrderPlacement { Before, After }
    public class Ordering
    {
        public Ordering(string key, OrderPlacement placement) { Key = key; Placement = placement; }
        public string Key { get; }
        public OrderPlacement Placement { get; }
    }
}
