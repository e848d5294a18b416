/*
 * Builds the ordered lists of field property kinds shown by a fields editor for data-warehouse
 * entities. The fact-table lists start from fixed arrays, and the plain one gets
 * SequenceObjectName appended when the database provider supports sequence objects. The Data Vault
 * list puts the property matching the entity type after the four naming and type entries, then
 * appends the shared size, key and descriptive ones.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public static class DwFieldsEditorHelper
    {
        /// <summary>
        /// Yields ten entries, or eleven when the provider of DbInfo supports sequence objects;
        /// DbInfo is dereferenced, so it must not be null.
        /// </summary>
        public static FieldPropertyTypes[] GetFactFieldPropertyTypesForEditor(DatabaseInfo DbInfo)
        {
            List<FieldPropertyTypes> list = new List<FieldPropertyTypes>(new FieldPropertyTypes[]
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
            AddSequenceObjectFieldProperty(list, DbInfo);
            return list.ToArray();
        }

        /// <summary>
        /// Yields thirteen entries: the plain fact list with ForeignKey after PrimaryKey, plus
        /// DefaultValue and Description at the end.
        /// </summary>
        public static FieldPropertyTypes[] GetFactFieldPropertyTypesForEditorWithForeignKey(DatabaseInfo DbInfo)
        {
            List<FieldPropertyTypes> list = new List<FieldPropertyTypes>(new FieldPropertyTypes[]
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
                FieldPropertyTypes.DefaultValue,
                FieldPropertyTypes.Description
            });
            return list.ToArray();
        }
        
        public static FieldPropertyTypes[] GetFieldPropertyTypesForDV(DataModelEntityType entityType)
        {
            List<FieldPropertyTypes> list = new List<FieldPropertyTypes>(new FieldPropertyTypes[]
            {
                FieldPropertyTypes.Name,
                FieldPropertyTypes.ColumnName,
                FieldPropertyTypes.DataType,
                FieldPropertyTypes.DbType
            });
            // The entity-specific property lands fifth, e.g. DvLink gives Name, ColumnName,
            // DataType, DbType, LinkFieldType; an entity type with no arm makes the switch
            // expression throw at run time.
            list.Add(entityType switch
            {
                DataModelEntityType.DvHub => FieldPropertyTypes.HubFieldType,
                DataModelEntityType.DvSatellite => FieldPropertyTypes.SatelliteFieldType,
                DataModelEntityType.DvLink => FieldPropertyTypes.LinkFieldType,
                DataModelEntityType.EffectivitySatellite => FieldPropertyTypes.EffectivitySatelliteFieldType
            });
            list.Add(FieldPropertyTypes.Length);
            list.Add(FieldPropertyTypes.Scale);
            list.Add(FieldPropertyTypes.AllowsNull);
            list.Add(FieldPropertyTypes.PrimaryKey);
            list.Add(FieldPropertyTypes.ForeignKey);
            list.Add(FieldPropertyTypes.SystemGenerated);
            list.Add(FieldPropertyTypes.DefaultValue);
            list.Add(FieldPropertyTypes.Description);
            return list.ToArray();
        }

        /// <summary>
        /// Appending puts SequenceObjectName last, after SystemGenerated.
        /// </summary>
        private static void AddSequenceObjectFieldProperty(List<FieldPropertyTypes> list, DatabaseInfo DbInfo)
        {
            if (DbInfo.GetProvider().SupportsSequenceObjects)
            {
                list.Add(FieldPropertyTypes.SequenceObjectName);
            }
        }
    }
}
