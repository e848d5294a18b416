/*
 * Extension methods that return the members of a meta object in a stable display order. Elements
 * are grouped as primary keys, then foreign keys, then all others, and each group is sorted by
 * name. Children and referenced objects are sorted by name alone. SortedList.Add throws on a
 * duplicate or null name within the same group or list.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System.Collections.Generic;


namespace Selmerel.TransferControls
{
    static class MetaExtensions
    {
       /// <summary>
       /// Example: columns Name, Id (primary key), CustId (foreign key) and Age come out as Id,
       /// CustId, Age, Name. A field that is both a primary and a foreign key goes into the primary
       /// key group, and elements that are not database fields go into the last group.
       /// </summary>
       public static List<IMetaElement> GetElementsSorted(this IMetaObject metaObject)
        {
            var primaryKeys = new SortedList<string, IMetaElement>();
            var foreignKeys = new SortedList<string, IMetaElement>();
            var otherFields = new SortedList<string, IMetaElement>();

            foreach (var metaElement in metaObject.Elements)
            {
                if (metaElement is DbLayoutFieldBase dbField)
                {
                    if (dbField.IsPrimaryKey)
                    {
                        primaryKeys.Add(metaElement.Name, metaElement);
                    }

                    else if (dbField.IsForeignKey)
                    {
                        foreignKeys.Add(metaElement.Name, metaElement);
                    }
                    else
                        otherFields.Add(metaElement.Name, metaElement);
                }
                else
                {
                    otherFields.Add(metaElement.Name, metaElement);
                }
            }

            var sortedList = new List<IMetaElement>();

            foreach (var kvp in primaryKeys)
            {
                sortedList.Add(kvp.Value);
            }

            foreach (var kvp in foreignKeys)
            {
                sortedList.Add(kvp.Value);
            }

            foreach (var kvp in otherFields)
            {
                sortedList.Add(kvp.Value);
            }

            return sortedList;
        }

        public static List<IMetaObject> GetChildrenSorted(this IMetaObject metaObject)
        {
            return GetObjectsSorted(metaObject.Children);
        }

        private static List<IMetaObject> GetObjectsSorted(IMetaObjectList metaObjectList)
        {
            // Sorting uses the default string comparer of SortedList, which orders names
            // culture-sensitively.
            var sortedList = new SortedList<string, IMetaObject>();
            foreach (var metaObject in metaObjectList)
            {
                sortedList.Add(metaObject.Name, metaObject);
            }
            var l = new List<IMetaObject>();
            foreach (var kvp in sortedList)
            {
                l.Add(kvp.Value);
            }
            return l;
        }

        public static List<IMetaObject> GetReferencedSorted(this IMetaObject metaObject)
        {
            return GetObjectsSorted(metaObject.Referenced);
        }
    }
}
