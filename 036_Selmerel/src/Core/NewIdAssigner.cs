using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Selmerel.Core
{
    public class NewIdAssigner
    {
        /// <summary>
        /// Maps old id to new id, so references can be remapped after ids are replaced, and an id
        /// met twice is replaced only once.
        /// </summary>
        private readonly Dictionary<Guid, Guid> IdsReplaced = new Dictionary<Guid, Guid>();

        /// <summary>
        /// Yields every T found in obj, in collections and in member values, with single-value
        /// types as leaves.
        /// </summary>
        private IEnumerable<T> GetObjectsDeep<T>(object obj)
        {
            // This map is local to each call, and each recursive call makes its own.
            Dictionary<object, object> objectProcessedBefore = new Dictionary<object, object>();

            if (obj != null)
            {
                if (objectProcessedBefore.ContainsKey(obj))
                {
                    yield break;
                }
                else
                {
                    objectProcessedBefore[obj] = obj;
                }

                if (obj is T)
                {
                    var res = (T)obj;
                    yield return res;
                }

                if (obj.GetType().IsSingleValue())
                {
                    yield break;
                }

                var collection = obj as IEnumerable;
                if (collection != null)
                {
                    foreach (T item in collection.Cast<object>().SelectMany(GetObjectsDeep<T>))
                    {
                        yield return item;
                    }
                }

                var result = GetType().GetMembers()
                    .Where(item => item.MemberType == MemberTypes.Field || item.MemberType == MemberTypes.Property)
                    .Select(item => item.GetMemberValue(obj))
                    .Where(item => item != null);
                foreach (var item in result.SelectMany(GetObjectsDeep<T>))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Objects sharing one old id get a single new id only for the first object; later ones
        /// with the same old id keep it.
        /// </summary>
        public void AssignNewIds(object obj)
        {
            GetObjectsDeep<IHasUniqueId>(obj).ForEach(iid =>
                {
                    if (IdsReplaced.ContainsKey(iid.UniqueId))
                    {
                        return;
                    }
                    var oldid = iid.UniqueId;

                    var newId = iid.UniqueId = Guid.NewGuid();
                    IdsReplaced[oldid] = newId;
                }
            );
        }

        /// <summary>
        /// Call after AssignNewIds on the same instance; a reference whose id was not replaced
        /// keeps its old id.
        /// </summary>
        public void UpdateIdReferences(object obj)
        {
            var idRefs = GetObjectsDeep<IdRef>(obj);

            foreach (var idRef in idRefs)
            {
                if (IdsReplaced.TryGetValue(idRef.Id, out var newId))
                {
                    idRef.Id = newId;
                }
            }
        }
    }
}
