/*
 * Copies metadata into MetaObject trees in three ways: by cloning an IMetaObject graph, by merging
 * object paths into one tree, or by turning a .NET type's public instance properties into a single
 * level of elements. The graph copy shares one visited map across its recursion, so each source
 * meta yields exactly one copy. The path merge reuses or creates one object per path node through
 * GetMeta.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Selmerel.Core
{
    public static class MetaObjectBuilder
    {
        /// <summary>
        /// The name is applied after the recursive copy, so only the top copy is renamed. That copy
        /// is also the visited entry for meta, so a cycle back to meta inside the tree points at
        /// the same renamed object.
        /// </summary>
        public static MetaObject Build(IMetaObject meta, string name = null, bool isCaseSensitive = true)
        {
            // A container to avoid same meta to be processed many times
            Dictionary<IMetaObject, MetaObject> metasVisited = new Dictionary<IMetaObject, MetaObject>();

            var result = Build(meta, metasVisited, isCaseSensitive);
            if (name != null)
            {
                result.Name = name;
            }

            return result;
        }

        #region Overloads
        private static MetaObject Build(IMetaObject meta, Dictionary<IMetaObject, MetaObject> metasVisited, bool isCaseSensitive = true)
        {
            if (metasVisited.ContainsKey(meta))
            {
                return metasVisited[meta];
            }

            var type = new MetaObject { Name = meta.Name, IsCaseSensitive = isCaseSensitive };
            foreach (IMetaElement metaItem in meta.Elements)
            {
                // An element holding a collection becomes a child object marked
                // IsPrimitiveValueCollection, with one Value element carrying the item DataType
                // and Type. Other elements are copied one to one.
                if (metaItem.HasCollections)
                {
                    var metaObject = new MetaObject() { Name = metaItem.Name, IsPrimitiveValueCollection = true, IsCaseSensitive =  isCaseSensitive};

                    //create value element to hold actual data
                    var value = new MetaElement()
                    {
                        Name = "Value",
                        DataType = metaItem.DataType,
                        Type = metaItem.Type
                    };

                    metaObject.Elements.Add(value);

                    type.Children.Add(metaObject);
                }
                else
                {
                    type.Elements.Add(new MetaElement(metaItem));
                }
            }

            // Record that this meta has already been processed in case we encounter it again
            metasVisited.Add(meta, type);

            // The copy is registered before children and referenced metas are walked. A cycle back
            // to this meta therefore returns this partly built copy instead of recursing forever.
            foreach (IMetaObject childMeta in meta.Children)
            {
                type.Children.Add(Build(childMeta, metasVisited, isCaseSensitive));
            }

            foreach (IMetaObject referencedMeta in meta.Referenced)
            {
                type.Referenced.Add(Build(referencedMeta, metasVisited, isCaseSensitive));
            }

            return type;
        }
        #endregion

        public static MetaObject Build(IEnumerable<ObjectPath> paths, string name)
        {
            MetaObject meta = new MetaObject();
            var processed = new ObjectPathDictionaryNoValue();
            // Where runs lazily for each path, so a duplicate later in the sequence is checked
            // only after AddIfNotPresent has recorded the first one, and the duplicate is skipped.
            foreach (var path in paths.Where(path => !processed.ContainsKey(path)))
            {
                processed.AddIfNotPresent(path);

                if (meta.Name == null)
                {
                    meta.Name = path[0].Name;
                }

                // The walk starts at node 1 because node 0 is the root, and meta itself stands for
                // the root.
                MetaObject current = GetMeta(meta, path, 1);

                if (path.IsElement)
                {
                    if (!current.Elements.Contains(path[path.Count - 1].Name))
                    {
                        current.Elements.Add(new MetaElement(path[path.Count - 1].Name, path.DataType));
                    }
                }
            }

            meta.Name = name;
            return meta;
        }

        /// <summary>
        /// Walks the path node by node from startAt, reusing a child or referenced object of that
        /// name or creating one, and stops before an element path's last node. Example: for element
        /// path A.B.C with three nodes, startAt 1 passes (1+1&lt;3) and B is found or made; startAt
        /// 2 then returns B, and the caller adds element C to it. For object path A.B, B is made
        /// and returned.
        /// </summary>
        private static MetaObject GetMeta(MetaObject currentMeta, ObjectPath fieldPath, int startAt)
        {
            if (!fieldPath.IsElement && startAt >= fieldPath.Nodes.Count)
            {
                return currentMeta;
            }
            else if (fieldPath.IsElement && startAt + 1 >= fieldPath.Nodes.Count)
            {
                return currentMeta;
            }

            var name = fieldPath[startAt].Name;

            MetaObject child;

            var memberType = currentMeta.GetMemberType(name);

            switch (memberType)
            {
                case MemberType.Child:
                    child = (MetaObject)currentMeta.Children[name];
                    break;

                case MemberType.Referenced:
                    child = (MetaObject)currentMeta.Referenced[name];
                    break;

                default:
                    child = new MetaObject()
                    {
                        Name = name,
                    };

                    // A new object goes under Referenced only when this path node is marked
                    // Referenced; every other node puts it under Children.
                    if (fieldPath.Nodes[startAt].MemberType == MemberType.Referenced)
                    {
                        currentMeta.Referenced.Add(child);
                    }
                    else
                    {
                        currentMeta.Children.Add(child);
                    }
                    break;
            }

            return GetMeta(child, fieldPath, startAt + 1);
        }

        public static MetaObject BuildFlat(Type type)
        {
            var result = new MetaObject(type.Name);

            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                var element = new MetaElement(property.Name, property.PropertyType.GetDataTypeForNetType());
                result.Elements.Add(element);
            }

            return result;
        }

        /// <summary>
        /// Sets each public instance property of obj on data under the property's own name, the
        /// same names BuildFlat gives elements for that type.
        /// </summary>
        public static void SetFlatValues(object obj, CDataObject data)
        {
            foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                var value = property.GetValue(obj);
                data.SetValue(property.Name, value);
            }
        }
    }
}
