/*
 * Presents one child list of a CDataObject as DynamicDataObject items. The underlying ObjectList
 * holds CDataObject instances, and each read wraps them in a new DynamicDataObject, so two reads
 * of one position give different wrappers over the same object. Adding and setting store the
 * underlying CDataObject. Named member access is not supported and always throws.
 */
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Core
{
    public class DynamicDataCollection : DynamicObject, IEnumerable<DynamicDataObject>
    {
        private readonly CDataObject _parent;
        private readonly int _childIndex;
        private readonly ObjectList _collection;
        
        public DynamicDataCollection(CDataObject parent, int childIndex)
        {
            _parent = parent;
            _childIndex = childIndex;
            // The list is fetched once here and cast to ObjectList; later changes all go to this
            // same instance.
            _collection = (ObjectList)_parent.GetChild(_childIndex);
        }

        /// <summary>
        /// Looked up each time from the parent's meta at the stored child index.
        /// </summary>
        public IMetaObject Meta => _parent.Meta.Children[_childIndex];

        public void Add(CDataObject item)
        {
            _collection.Add(item);
        }

        public void Add(DynamicDataObject item)
        {
            _collection.Add(item.UnderlyingObject);
        }

        /// <summary>
        /// The new object gets the child meta and the parent, and it is added to the list before
        /// the wrapper is returned.
        /// </summary>
        public DynamicDataObject CreateNew()
        {
            var meta = _parent.Meta.Children[_childIndex];
            var item = new CDataObject(meta, _parent);
            _collection.Add(item);
            return new DynamicDataObject(item);
        }

        public void RemoveAt(int index)
        {
            _collection.RemoveAt(index);
        }

        public DynamicDataObject this[int index]
        {
            get => new DynamicDataObject((CDataObject)_collection[index]);
            // Assigning stores value.UnderlyingObject, so the wrapper is dropped and only its data
            // object stays in the list.
            set => _collection[index] = value.UnderlyingObject;
        }

        public int Count => _collection.Count;

        public IEnumerator<DynamicDataObject> GetEnumerator()
        {
            // Lazy: each item is wrapped as enumeration reaches it, and the cast throws on an item
            // that is not a CDataObject.
            return _collection.Cast<CDataObject>().Select(obj => new DynamicDataObject(obj)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public AiDataResult ToAiDataResult()
        {
            // OfType keeps only IDataObject items and skips the rest without an error.
            return new AiDataResult(_collection.OfType<IDataObject>(), 0);
        }

        /// <summary>
        /// Get and Set always throw, whatever the name, because a collection exposes only indexed
        /// access.
        /// </summary>
        public object Get(string name)
        {
            throw new KeyNotFoundException($"Collection does not have member '{name}'. Use indexed access instead.");
        }

        public void Set(string name, object value)
        {
            throw new KeyNotFoundException($"Collection does not have member '{name}'. Use indexed access instead.");
        }
    }
}
