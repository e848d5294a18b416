/*
 * Creates an import map and one column mapping per table column, so that an import file can be
 * matched to the table. Either Build creates the map, stores its id in MapId and maps each chosen
 * column through BuildColumnMap, which adds a lookup mapping for lookup columns. Every mapping
 * refers to MapId, so the map must be created first. Source and target attribute names are the
 * same column name, and the source entity is the table name with a _1 suffix.
 */
using System;
using System.IO;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Types;
using Selmerel.Core;
using Selmerel.Localization;
using ImportMap = Microsoft.Xrm.Sdk.Types.ImportMap;
using Selmerel.Oql.Ado;
using Microsoft.Xrm.Sdk.Query;
using Microsoft.Crm.Sdk.Messages;
using BulkDeleteRequest = Microsoft.Crm.Sdk.Messages.BulkDeleteRequest;

namespace DynamicsCrm.Ado.Net
{
    internal class ImportMapBuilder
    {
        /// <summary>
        /// Static, so map creation is serialized across all builders in the process.
        /// </summary>
        private static readonly object _Locker = new object();
        private readonly DynConnection Connection;
        private readonly Table Table;
        private Guid MapId;
        
        public ImportMapBuilder(DynConnection connection, string tableName)
        {
            Connection = connection;
            Table = connection.GetTable(new TableInfo { Name = tableName });
        }

        public string[] LookupEntityNames { get; set; }

        public Guid Build(int[] elementIndexes)
        {
            MapId = CreateNewImportMap();

            // The column's table position, not i, is passed on, so lookup names are found by that
            // position.
            for (var i = 0; i < elementIndexes.Length; i++)
            {
                var column = Table.Columns[elementIndexes[i]];
                BuildColumnMap(column, elementIndexes[i]);
            }

            return MapId;
        }

        /// <summary>
        /// Each config row names a table column, looked up by name; these go through BuildColumnMap
        /// with index -1.
        /// </summary>
        public Guid Build(string configTableFilePath)
        {
            var configTable = (BulkInsertConfigTable)XmlConverter.XmlFileToClassObject(configTableFilePath, typeof(BulkInsertConfigTable));

            MapId = CreateNewImportMap();

            foreach (var column in configTable.row)
            {
                BuildColumnMap(Table.Columns[column.name]);
            }

            return MapId;
        }

        private void BuildColumnMap(TableColumn column, int index = -1)
        {
            try
            {
                // Picklist columns get a plain column mapping like the default case; any failure
                // is rethrown with the attribute name.
                switch (column.DbDataTypeName.ToUpper())
                {
                    case "LOOKUP":
                        CreateLookUpMapping(column.Name, index);
                        break;
                    case "PICKLIST":
                        CreatePicklistMapping(column.Name);
                        break;
                    default:
                        CreateColumnMap(column.Name);
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new DynException(string.Format(Localizable.Messages.ErrorCreatingTheMapForTheAttributeP0_PleaseCheckTheMapForThisAttribute.Text, column.Name), ex);
            }
        }

        private Guid CreateNewImportMap()
        {
            lock (_Locker)
            {
                var importMap = new ImportMap
                                    {
                                        Name = string.Format(Localizable.Strings.LorlaviaDataMapForP0P1,Table.Name, DateTime.Now),
                                        Source = Table.Name,
                                        Description = Localizable.Strings.LorlaviaBulkInsert
                                    };

                return Connection.CrmOrganizationService.Create(importMap);
            }
        }

        private void CreatePicklistMapping(string columnName)
        {
            CreateColumnMap(columnName);
        }


        private void CreateLookUpMapping(string columnName, int index)
        {
            var column = Table.Columns[columnName];
            var columnMapId = CreateColumnMap(columnName);
            var map = new LookUpMapping
                          {
                              ColumnMappingId = new EntityReference("columnmapping", columnMapId),
                              ProcessCode = new OptionSetValue(1),
                              LookUpSourceCode = new OptionSetValue(1)
                          };

            // Index -1 takes the entity from the column's ReferencedTable; otherwise
            // LookupEntityNames supplies it when long enough, and if not the entity name stays
            // null.
            if (index == -1)
            {
                map.LookUpEntityName = column.ReferencedTable;
            }
            else if (LookupEntityNames != null && LookupEntityNames.Length > index)
            {
                map.LookUpEntityName = LookupEntityNames[index];
            }

            // The key attribute is the entity name plus id, so account gives accountid, and a null
            // name gives just id.
            map.LookUpAttributeName = map.LookUpEntityName + "id";

            try
            {
                Connection.CrmOrganizationService.Create(map);
            }
            catch (DynException ex)
            {
                // A DynException from creating the lookup map is wrapped with the column name, and
                // BuildColumnMap wraps it once more.
                throw new DynException(string.Format(Localizable.Messages.ErrorCreatingTheLookupMapForTheAttributeP0_PleaseCheckTheMapForThisAttribute.Text, columnName), ex);
            }
        }

        private Guid CreateColumnMap(string columnName)
        {
            var map = new ColumnMapping
                          {
                              ImportMapId = new EntityReference("importmap", MapId),
                              ProcessCode = new OptionSetValue(1),
                              SourceAttributeName = columnName,
                              SourceEntityName = Table.Name + "_1",
                              TargetAttributeName = columnName,
                              TargetEntityName = Table.Name,
                          };

            // Returns the mapping id, which CreateLookUpMapping links its lookup mapping to.
            return Connection.CrmOrganizationService.Create(map);
        }
    }
}
