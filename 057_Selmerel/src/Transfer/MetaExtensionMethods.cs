/*
 * Extension helpers that turn meta objects into layouts, remove objects or elements by dotted
 * path, add REST parameters to a record layout and deep-copy a meta tree for REST use. The removal
 * pair resolves the path once to check what kind of item it names, then descends segment by
 * segment through Children or Referenced. The REST copy passes a visited table through its
 * recursive helpers so cyclic references end.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;

namespace Selmerel.Transfer
{
    public static class MetaExtensionMethods
    {
        public static DbLayout CreateDbLayout(this IDbMetaObject meta)
        {
            var dbLayout = new DbLayout { Name = meta.Name };
            
            // Every element must implement IColumn, or Cast throws InvalidCastException while
            // enumerating.
            foreach (var field in meta.Elements.Cast<IColumn>())
            {
                dbLayout.Fields.Add(new DbLayoutField(field));
            }

            return dbLayout;
        }

        public static DbLayout CreateQueryLayout(this IDbMetaObject meta)
        {
            var dbLayout = new DbLayout { Name = meta.Name };

            // Builds a DbLayout filled with QueryLayoutField entries; every element must implement
            // IDbMetaElement.
            foreach (var field in meta.Elements.Cast<IDbMetaElement>())
            {
                dbLayout.Fields.Add(new QueryLayoutField(field));
            }

            return dbLayout;
        }
        
        public static void RemoveObject(this IMetaObject meta, string metaPath)
        {
            Remove(meta, metaPath, isObject: true);
        }

        public static void RemoveElement(this IMetaObject meta, string metaPath)
        {
            Remove(meta, metaPath, isObject: false);
        }

        private static void Remove(IMetaObject meta, string metaPath, bool isObject)
        {
            var metaToRemove = meta.GetMetaFromPath(metaPath);
            
            // Does nothing when the path resolves to the wrong kind of item, for example
            // RemoveElement on an object path.
            if (metaToRemove is not IMetaElement && !isObject || metaToRemove is not IMetaObject && isObject)
                return;
            
            var split = metaPath.Split('.');
            // Starts at segment 1: segment 0 names the root meta itself. For "Customer.Orders.Id",
            // RemoveMeta descends into Orders and then removes element Id.
            RemoveMeta(meta, split, 1, isObject);
        }

        private static void RemoveMeta(IMetaObject meta, string[] split, int startAt, bool isObject)
        {
            if (split.Length - 1 == startAt)
            {
                if (isObject)
                {
                    // For objects, Children is searched before Referenced, and only one match is
                    // removed.
                    var c = meta.Children.IndexOf(split[startAt]);
                    var r = meta.Referenced.IndexOf(split[startAt]);
                    
                    if (c >= 0)
                        meta.Children.RemoveAt(c);
                    else if (r >= 0)
                        meta.Referenced.RemoveAt(r);
                }
                else
                {
                    var e = meta.Elements.IndexOf(split[startAt]);
                    
                    if (e >= 0)
                        meta.Elements.RemoveAt(e);
                }
            }
            else
            {
                // An intermediate segment not found among Children is looked up by name in
                // Referenced.
                var obj = meta.Children.IndexOf(split[startAt]) < 0 ?
            meta.Referenced[split[startAt]] : meta.Children[split[startAt]];
                RemoveMeta(obj, split, startAt + 1, isObject);
            }
        }

        public static void AppendRestParams(this RecordLayout layout, RestParameterPropertiesList items)
        {
            items.ForEach(item =>
            {
                // Names already present in the layout are skipped, so repeated calls add no
                // duplicates.
                if (layout.Fields.Contains(item.Name))
                    return;

                layout.Fields.Add(new RecordField(new MetaElement
                {
                    Name = item.Name,
                    DataType = item.DataType,
                    DefaultValue = item.Value
                })
                {
                    ParameterType = item.ParameterType
                });
            });
        }

        public static MetaObject CreateRestMetaObject(this IMetaObject sourceMeta)
        {
            return CreateRestMetaObject(sourceMeta, new Dictionary<IMetaObject, IMetaObject>());
        }

        private static MetaObject CreateRestMetaObject(this IMetaObject sourceMeta, Dictionary<IMetaObject, IMetaObject> visited)
        {
            var meta = new MetaObject(sourceMeta.Name);

            foreach (var element in sourceMeta.Elements)
            {
                AddElement(meta, element);
            }

            // Elements are copied on every visit, but an object seen before gets no children or
            // references. If A references B and B references A, the copy stops at A's second,
            // elements-only copy.
            if (visited.TryGetValue(sourceMeta, out var v))
            {
                return meta;
            }

            // Visited entries are never removed, so an object reached by a second path is also
            // copied without its children and references.
            visited.Add(sourceMeta, sourceMeta);

            foreach (var referenced in sourceMeta.Referenced)
            {
                AddReferenced(visited, meta, referenced);
            }
            
            foreach (var child in sourceMeta.Children)
            {
                AddChildren(visited, meta, child);
            }

            return meta;
        }

        private static void AddChildren(Dictionary<IMetaObject, IMetaObject> visited, MetaObject metaObject, IMetaObject child)
        {
            var childMeta = CreateRestMetaObject(child, visited);
            metaObject.Children.Add(childMeta);
        }

        private static void AddReferenced(Dictionary<IMetaObject, IMetaObject> visited, MetaObject metaObject, IMetaObject meta)
        {
            var childMeta = CreateRestMetaObject(meta, visited);
            metaObject.Referenced.Add(childMeta);
        }

        private static void AddElement(MetaObject metaObject, object element)
        {
            // RecordField is tested first; the later branches apply only to elements that are not
            // RecordField. An element matching none of the three branches is not copied.
            if (element is RecordField recordField)
            {
                metaObject.AddElement(
                    new OpenApiMetaElement(recordField.Name, recordField.DataType, recordField.MultipartFieldType, recordField.Content, recordField.ContentType, recordField.DestinationFolder, recordField.DefaultName)
                        { DefaultValue = recordField?.DefaultValue });
            }
            else if (element is IMetaElement metaElement)
            {
                metaObject.AddElement(new MetaElement(metaElement.Name, metaElement.DataType) 
                    { DefaultValue = (metaElement as IHasDefaultValue)?.DefaultValue });
            }
            else if (element is INamed named)
            {
                metaObject.AddElement(new MetaElement(named.Name, DataType.String));
            }
        }
    }
}
