using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.DataModel
{
    /// <summary>
    /// Argument with reverse engineering informations
    /// </summary>
    [Serializable]
    public class ReverseEngineerEventArgs : EventArgs
    {
        /// <summary>
        /// Description message
        /// </summary>
        public string Message;

        /// <summary>
        /// Reverse engineering information argument
        /// </summary>
        /// <param name="message"> Description message </param>
        public ReverseEngineerEventArgs(string message)
        {
            Message = message;
        }
    }

    /// <summary>
    /// Reverse engineer the provider to the data model
    /// </summary>
    public class ModelReverseEngineer
    {
        /// <summary>
        /// Reverse engineering event
        /// </summary>
        public event EventHandler<ReverseEngineerEventArgs> ActionTaken;

        /// <summary>
        /// Initializes a new instance of ModelReverseEngineer class
        /// </summary>
        /// <param name="connection"> Database connection </param>
        /// <param name="dbInfo"> Database information </param>
        public ModelReverseEngineer(IDbConnection connection, DatabaseInfo dbInfo)
        {
            Connection = connection;
            DbInfo = dbInfo;
        }

        /// <summary>
        /// Initializes a new instance of ModelReverseEngineer class
        /// </summary>
        /// <param name="dbInfo"> DbInfo of the data model to be reverse engineered </param>
        public ModelReverseEngineer(DatabaseInfo dbInfo)
        {
            DbInfo = dbInfo;
        }

        /// <summary>
        /// Reverses engineer database to data model
        /// </summary>
        /// <returns> The reverse engineered data model </returns>
        public DbDataModel ReverseEngineer()
        {
            // Loads every table the provider lists, so this overload rebuilds the model from the
            // whole database.
            Table[] tables = LoadTables();

            var dataModel = new DbDataModel();

            SynchronizeModel(dataModel, tables);

            dataModel.DbInfo = DbInfo;

            return dataModel;
        }

        /// <summary>
        /// Reverses engineer database to data model
        /// </summary>
        public void ReverseEngineer(DbDataModel model)
        {
            // Reloads only tables already in the model, keeping view or table type so the provider
            // queries the right object kind.
            TableInfoList tableInfoList = FillTableInfoList(model);
            Table[] tables = LoadTables(tableInfoList);

            SynchronizeModel(model, tables);
        }

        /// <summary>
        /// Gets the tableList from MetaObjects
        /// </summary>
        /// <param name="model">Datamodel</param>
        /// <returns>TableList</returns>
        private TableInfoList FillTableInfoList(DbDataModel model)
        {
            TableInfo AddTableInfo(DbMetaObject meta)
            {
                return new TableInfo(meta.TableName, meta.TableSchema)
                {
                    TableType = meta.IsView ? TableObjectTypes.View : TableObjectTypes.Table,
                };
            }

            return new TableInfoList(
                model.MetaObjects.Cast<DbMetaObject>().Select(AddTableInfo));
        }

        /// <summary>
        /// Reverses database from specified table names to data model
        /// </summary>
        /// <param name="addToModel"> Data Model to reverse engineer to </param>
        /// <param name="tableNames"> Tables to be reverse engineered </param>
        public void ReverseEngineer(DbDataModel addToModel, TableInfoList tableNames)
        {
            // A null or empty selection leaves the model untouched, including its relationships,
            // because synchronizing would clear and rebuild them.
            if (tableNames == null || tableNames.Count == 0)
            {
                // nothing selected no need to reverse engineer
                return;
            }

            Table[] tables = LoadTables(tableNames);
            SynchronizeModel(addToModel, tables);
        }

        /// <summary>
        /// Gets the database info.
        /// </summary>
        /// <value> The database info. </value>
        public DatabaseInfo DbInfo { get; set; }

        /// <summary>
        /// Gets external connection
        /// </summary>
        public IDbConnection Connection { get; }

        /// <summary>
        /// Gets database table names
        /// </summary>
        /// <returns> Table names </returns>
        public TableInfoList GetTableNames()
        {
            try
            {
                FireNotificationEvent(Localizable.Strings.LoadingTableListFromDatabase);
                IDbProvider provider = DbInfo.GetProvider();
                return provider.GetTables(DbInfo, TableObjectTypes.Table | TableObjectTypes.View);
            }
            catch (DbProviderException exception)
            {
                // The localized text and the provider message are concatenated before Format, so
                // braces in the provider message can make Format throw.
                string exceptionMessage = string.Format(Localizable.Messages.ErrorObtainingTableList.Text + exception.Message);

                throw new DbModelReverseEngineerException(exceptionMessage, exception);
            }
        }

        /// <summary>
        /// Fires notification event
        /// </summary>
        /// <param name="message"> Notification message to be sent </param>
        private void FireNotificationEvent(string message)
        {
            // Without subscribers no event arguments are created.
            if (ActionTaken != null)
            {
                ActionTaken(this, new ReverseEngineerEventArgs(message));
            }
        }

        /// <summary>
        /// Reads the database structure
        /// </summary>
        /// <returns> Database list of tables </returns>
        private Table[] LoadTables(TableInfoList tableList = null)
        {
            var tables = new List<Table>();
            var provider = DbInfo.GetProvider();
            
            // With no list given, all tables and views come from the provider.
            TableInfoList tableNames = tableList ?? GetTableNames();

            tableNames.ForEach(tableInfo =>
            {
                // Raise event
                FireNotificationEvent(string.Format(Localizable.Strings.LoadingSchemaForTableP0, tableInfo.Name));

                try
                {
                    // Skip table that are not exported in native database
                    if (DbInfo != null && provider.GetTableObjects(DbInfo, tableInfo, TableObjectTypes.Table | TableObjectTypes.View).Count <= 0)
                    {
                        return;
                    }

                    // Add to list
                    Table table = provider.GetTableSchema(tableInfo, DbInfo);
                    tables.Add(table);
                }
                catch (DbProviderException exception)
                {
                    // The first provider failure stops the whole load; tables read before it are
                    // discarded.
                    throw new DbModelReverseEngineerException(string.Format(Localizable.Messages.ErrorWhileLoadingSchemaForTableP0.Text + exception.Message, tableInfo.FullName), exception);
                }
            });

            return tables.ToArray();
        }

        private IDbConnection CreateAndOpenConnection(DatabaseInfo databaseInfo)
        {
            try
            {
                return databaseInfo.CreateAndOpenConnection();
            }
            catch (DbProviderException exception)
            {
                // Connection failures are reported as duplication exceptions, not reverse engineer
                // exceptions.
                throw new DbModelDuplicationObjectException(
                    string.Format(Localizable.Messages.ErrorConnectingToDatabaseForReverseEngineering.Text + exception.Message), exception);
            }
        }

        /// <summary>
        /// Creates a complete data model from database
        /// </summary>
        /// <param name="dbInfo"> The database information </param>
        /// <param name="tables"> The tables </param>
        /// <returns> Database model </returns>
        public DbDataModel Build(DatabaseInfo dbInfo, Table[] tables)
        {
            var model = new DbDataModel
            {
                DbInfo = dbInfo
            };

            SynchronizeModel(model, tables);

            return model;
        }

        /// <summary>
        /// Synchronizes the database model from current database
        /// </summary>
        /// <param name="model"> The database model </param>
        /// <param name="tables"> The database tables </param>
        private void SynchronizeModel(DbDataModel model, Table[] tables)
        {
            // Backup
            var relationships = new List<DbRelationship>();
            // Relationships are copied aside before the clear so manual ones can be restored after
            // foreign key relationships are rebuilt.
            foreach (DbRelationship relationship in model.Relationships)
            {
                relationships.Add(relationship);
            }

            // Delete previous relationships
            model.Relationships.Clear();

            // Raise Event
            FireNotificationEvent(Localizable.Strings.BuildingDataModelEntities);

            SynchronizeObjects(model, tables);

            // RaiseEvent
            FireNotificationEvent(Localizable.Strings.BuildingRelationships);

            // Relationships from foreign keys are added before the old ones, so a key-derived
            // relationship wins when both share a parent alias.
            CreateRelationshipsFromForeignKeys(model, tables);
            
            //add old relationships that are still valid
            foreach (DbRelationship relationship in relationships)
            {
                // An old relationship is kept only if its parent alias is still free and its
                // entities remain valid; otherwise it is just logged.
                if (!model.Relationships.Contains(relationship.ParentAlias) && model.IsValidRelationship(relationship))
                {
                    model.Relationships.Add(relationship);
                }
                else
                {
                    Console.WriteLine(string.Format(Localizable.Messages.SkippingRelationshipP0BetweenP1AndP2.Text,
                                                    relationship.ParentAlias,
                                                    relationship.ParentObjectName,
                                                    relationship.ChildObjectName));
                }
            }

            // RaiseEvent
            FireNotificationEvent(Localizable.Strings.DatabaseReverseEngineeringCompletedSuccessfully);
        }

        /// <summary>
        /// Synchronizes the database relationships from current database, old relationships are deleted if not applicable
        /// </summary>
        /// <param name="model">The database model</param>
        /// <param name="tables">The database tables</param>
        private void SynchronizeRelationships(DbDataModel model, Table[] tables)
        {
            // Invalid relationships are removed first so foreign keys can be added without being
            // rejected as duplicates.
            model.RemoveInvalidRelationships();
            CreateRelationshipsFromForeignKeys(model, tables);
        }

        private void CreateRelationshipsFromForeignKeys(DbDataModel model, Table[] tables)
        {
            foreach (Table table in tables)
            {
                CreateRelationshipsFromForeignKeys(model, table.ForeignKeys);
            }
        }

        /// <summary>
        /// Creates a relationship from given foreign keys and adds to the data model
        /// </summary>
        /// <param name="model"> Model that relationships will be added </param>
        /// <param name="foreignKeys"> Foreign keys </param>
        public static void CreateRelationshipsFromForeignKeys(DbDataModel model, ForeignKeyList foreignKeys)
        {
            foreach (ForeignKey fk in foreignKeys)
            {
                var relationship = CreateRelationShipForFK(model, fk);

                // A relationship is added only if valid and no existing one has the same parent
                // alias; uniqueness is by parent alias alone.
                if (model.IsValidRelationship(relationship) && !RelationshipExists(model, relationship) && !CreatesCircularDependency(model, relationship))
                {
                    model.Relationships.Add(relationship);
                }
            }
        }

        private static bool CreatesCircularDependency(DbDataModel model, DbRelationship relationship)
        {
            return false;
        }

        private static bool RelationshipExists(DbDataModel model, DbRelationship newRelationship)
        {
            // Duplicates are detected by parent alias only, so relationships between different
            // tables with the same alias are treated as the same.
            return model.Relationships.Any(item => item.ParentAlias == newRelationship.ParentAlias);
        }

        private void SynchronizeObjects(DbDataModel model, Table[] tables)
        {
            // Remove the meta objects modeled to the same table
            foreach (Table table in tables)
            {
                // An existing entity for the same schema and table is removed and recreated,
                // keeping its name and primary key so renames and manual keys survive a refresh.
                DbMetaObject meta = model.MetaObjects.GetObjectForTable(table.Schema, table.Name);

                if (meta != null)
                {
                    // Update primary key
                    CopyMetaPrimaryKeyToTable(table, meta);

                    // Copy the name
                    table.ObjectName = meta.Name;

                    // Remove from meta list
                    model.MetaObjects.Remove(meta.Name);
                }
            }

            // Create new meta objects for tables modeled so far
            foreach (Table table in tables)
            {
                // Invalid tables are skipped, and an entity removed above for such a table is not
                // recreated.
                if (table.IsValid)
                {
                    DbMetaObject meta = CreateMetaObjectForTable(table);
                    if (model.MetaObjects.Contains(meta.Name))
                    {
                        // Name collisions with another entity get a schema-qualified name with a
                        // numeric suffix.
                        meta.Name = ResolveDuplicateName(model, meta);
                    }

                    model.MetaObjects.Add(meta);
                }
            }
        }

        private string ResolveDuplicateName(DbDataModel model, DbMetaObject meta)
        {
            string schemaName = Common.MakeValidName(meta.TableSchema);
            string tableName = Common.MakeValidName(meta.TableName);
            string originalName = schemaName + "_" + tableName;

            // The first candidate has no suffix, then suffixes 1, 2, 3 are tried; for schema dbo
            // and table Order taken twice, the result is dbo_Order1.
            string version = string.Empty;
            int number = 1;

            while (model.MetaObjects.Contains(originalName + version))
            {
                version = Convert.ToString(number++);
            }

            return originalName + version;
        }

        ///<summary>
        /// Copies primary key from metadata object to table <see cref="Table"/>
        ///</summary>
        private void CopyMetaPrimaryKeyToTable(Table table, DbMetaObject meta)
        {
            // A primary key read from the database is never overridden by the one from the model.
            if (table.ContainsPrimaryKey) return;

            if (meta.PrimaryKeyCount > 0) //if metadata object contains primary key
            {
                meta.Elements.OfType<DbMetaElement>()
                    .Where(item => item.IsPrimaryKey)
                    .ForEach(element =>
                    {
                        // Key columns of the entity that the table no longer has are skipped.
                        if (table.Columns.IndexOf(element.ColumnName) >= 0)
                        {
                            table.Columns[element.ColumnName].IsPrimaryKey = true;
                        }
                    });
            }
        }

        private DbMetaObject CreateMetaObjectForTable(Table table)
        {
            var meta = new DbMetaObject
            {
                IsView = table.TableType == TableObjectTypes.View,
                Name = table.ObjectName,
                EntityType = table.DataModelEntityType,
                DimensionType = table.DimensionType
            };
            DbMetaObject.FillObjectFromTable(meta, table);
            return meta;
        }

        /// <summary>
        /// Builds the relationship objects from the foreign key information.
        /// </summary>
        /// <param name="fk"> Foreign key </param>
        public static DbRelationship CreateRelationShipForFK(DbDataModel model, ForeignKey fk)
        {
            var relationship = new DbRelationship
            {
                ParentAlias = fk.ParentAlias,
                ChildAlias = fk.ChildAlias,
                ParentObjectName = Common.MakeValidName(fk.ReferencedTable.Name),
                ParentSchema = fk.ReferencedTable.Schema,
                ParentTableName = fk.ReferencedTable.Name,
                ChildObjectName = Common.MakeValidName(fk.Table.Name),
                ChildTableName = fk.Table.Name,
                ChildSchema = fk.Table.Schema,
                Cardinality = RelationshipCardinality.OneToMany,
            };

            // For a self reference without its own alias, "_1" is appended so the parent alias
            // differs from the entity name, e.g. Employee becomes Employee_1.
            if (relationship.ParentObjectName == relationship.ChildObjectName)
            {
                if (string.IsNullOrWhiteSpace(fk.ParentAlias) || fk.ParentAlias == relationship.ParentObjectName)
                {
                    relationship.ParentAlias = relationship.ParentObjectName + "_1";
                }
            }

            foreach (ForeignKeyColumn fkColumn in fk.Columns)
            {
                var field = new DbRelationshipField
                {
                    ParentElementName = Common.MakeValidName(fkColumn.PrimaryColumn),
                    ParentColumnName = fkColumn.PrimaryColumn,
                    ChildElementName = Common.MakeValidName(fkColumn.ForeignColumn),
                    ChildColumnName = fkColumn.ForeignColumn,
                };

                relationship.Fields.Add(field);
            }

            // The alias set so far, including the "_1" alias set above, is kept; a generated one is
            // used only when the key has none.
            if (string.IsNullOrEmpty(fk.ParentAlias))
                relationship.ParentAlias = DataModelHelper.GetParentAlias(model, relationship.ParentObjectName, relationship.Fields.Cast<IDbRelationshipField>().ToList());

            relationship.ChildAlias = !string.IsNullOrEmpty(fk.ChildAlias)
                ? fk.ChildAlias
                : DataModelHelper.GetChildAlias(relationship.ParentObjectName, relationship.ChildObjectName);

            relationship.RelationshipType = GetRelationshipType(model, relationship);

            return relationship;
        }

        private static RelationshipType GetRelationshipType(DbDataModel model, DbRelationship relship)
        {
            // determine self relationship
            if (relship.ParentObjectName == relship.ChildObjectName || !model.MetaObjects.Contains(relship.ChildObjectName))
            {
                return RelationshipType.Referenced;
            }

            // Determine primary key relationship or foreign key
            DbMetaObject meta = model.MetaObjects[relship.ChildObjectName];
            foreach (DbRelationshipField field in relship.Fields)
            {
                // Fields are checked in order; a missing child element gives a referenced
                // (non-identifying) relationship even when a later field is a primary key.
                if (!meta.Elements.Contains(field.ChildElementName))
                {
                    return RelationshipType.Referenced;
                }

                // The first child field that is part of the primary key makes the relationship
                // a parent (identifying) one.
                if (meta.Elements[field.ChildElementName].IsPrimaryKey)
                {
                    return RelationshipType.Parent;
                }
            }

            return RelationshipType.Referenced;
        }
    }
}
