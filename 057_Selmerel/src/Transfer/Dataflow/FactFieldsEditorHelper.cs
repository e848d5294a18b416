/*
 * Supplies the ordered lists of field properties for a fact-field editor. Both public methods
 * start from the same fixed list, and the second also adds ForeignKey after PrimaryKey. Each then
 * passes its list to AddSequenceObjectFieldProperty, which appends SequenceObjectName only when
 * the database provider supports sequence objects and always ends the list with Description.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public static class FactFieldsEditorHelper
    {
        public static FieldPropertyTypes[] GetFactFieldPropertyTypesForEditor(DatabaseInfo DbInfo)
        {
            var list = new List<FieldPropertyTypes>(new FieldPropertyTypes[]
            {
                FieldPropertyTypes.Name,
                FieldPropertyTypes.ColumnName,
                FieldPropertyTypes.DataType,
                FieldPropertyTypes.DbType,
                FieldPropertyTypes.FactFieldType,
                FieldPropertyTypes.Length,
                FieldPropertyTypes.Scale,
                FieldPropertyTypes.AllowsNull,
                FieldPropertyTypes.PrimaryKey,
                FieldPropertyTypes.SystemGenerated
            });
            
            // Example: with sequence support this returns 12 entries ending in SequenceObjectName
            // and Description; without it, 11 entries ending in SystemGenerated and Description.
            AddSequenceObjectFieldProperty(list, DbInfo);
            return list.ToArray();
        }

        public static FieldPropertyTypes[] GetFactFieldPropertyTypesForEditorWithForeignKey(DatabaseInfo DbInfo)
        {
            var list = new List<FieldPropertyTypes>(new FieldPropertyTypes[]
            {
                FieldPropertyTypes.Name,
                FieldPropertyTypes.ColumnName,
                FieldPropertyTypes.DataType,
                FieldPropertyTypes.DbType,
                FieldPropertyTypes.FactFieldType,
                FieldPropertyTypes.Length,
                FieldPropertyTypes.Scale,
                FieldPropertyTypes.AllowsNull,
                FieldPropertyTypes.PrimaryKey,
                FieldPropertyTypes.ForeignKey,
                FieldPropertyTypes.SystemGenerated,
            });

            // This list starts with 11 entries, so the result has 13 with sequence support or 12
            // without.
            AddSequenceObjectFieldProperty(list, DbInfo);
            return list.ToArray();
        }

        private static void AddSequenceObjectFieldProperty(List<FieldPropertyTypes> list, DatabaseInfo DbInfo)
        {
            // DbInfo must be non-null, and the provider is fetched from it on each call.
            if (DbInfo.GetProvider().SupportsSequenceObjects)
            {
                list.Add(FieldPropertyTypes.SequenceObjectName);
            }
            
            list.Add(FieldPropertyTypes.Description);
        }
    }
}
