/*
 * Replaces the ids of IHasUniqueId objects found in a graph with fresh Guids, then rewrites IdRef
 * values that still hold the old ids. Both steps use one lazy walk over collection items and
 * public members, with visits tracked by reference. Both also share the old-to-new map held by the
 * instance, so AssignNewIds must run before UpdateIdReferences, and one instance can carry the map
 * across several graphs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    public class NewIdAssigner
    {
        /// <summary>
        /// Filled by AssignNewIds and read by UpdateIdReferences; each key is an old id and each
        /// value is the Guid that replaced it.
        /// </summary>
        private readonly Dictionary<Guid, Guid> IdsReplaced = new Dictionary<Guid, Guid>();

        private IEnumerable<T> GetObjectsDeep<T>(object obj)
        {
            return GetObjectsDeep<T>(obj, new Dictionary<object, object>(System.Collections.Generic.ReferenceEqualityComparer.Instance));
        }

        private IEnumerable<T> GetObjectsDeep<T>(object obj, Dictionary<object, object> objectProcessedBefore)
        {
            // This map is shared by all recursive calls of one walk and compares by reference, so
            // equal but distinct objects, such as two IdRefs with one id, are each visited.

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

                // A match is yielded and then still searched, so objects of type T nested inside a
                // match are found too.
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
                    // A collection's items are walked here and its public members below. The
                    // visited map stops anything reached both ways from being yielded twice.
                    foreach (T item in collection.Cast<object>().SelectMany(child => GetObjectsDeep<T>(child, objectProcessedBefore)))
                    {
                        yield return item;
                    }
                }

                // Only the members that XmlSerializer writes are followed: fields, read/write
                // properties and read-only collections, without XmlIgnore.
                var result = obj.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public)
                    .Where(item => !item.IsDefined(typeof(XmlIgnoreAttribute)) && (item.MemberType == MemberTypes.Field ||
                        item is PropertyInfo { CanRead: true } prop && prop.GetIndexParameters().Length == 0 && (prop.CanWrite || typeof(ICollection).IsAssignableFrom(prop.PropertyType))))
                    .Select(item => item.GetMemberValue(obj))
                    .Where(item => item != null);
                foreach (var item in result.SelectMany(child => GetObjectsDeep<T>(child, objectProcessedBefore)))
                {
                    yield return item;
                }
            }
        }

        public void AssignNewIds(object obj)
        {
            GetObjectsDeep<IHasUniqueId>(obj).ForEach(iid =>
                {
                    // An object whose old id is already a key keeps that id. So of two objects
                    // sharing one id, only the first one met gets a new id.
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

        public void UpdateIdReferences(object obj)
        {
            var idRefs = GetObjectsDeep<IdRef>(obj);

            // An IdRef whose id is not a key in the map, because no walked object had that id, is
            // left unchanged.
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
