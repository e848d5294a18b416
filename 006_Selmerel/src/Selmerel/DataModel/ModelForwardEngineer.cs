using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.DataModel
{
    /// <summary>
    /// Forward engineer creates a database script from data model
    /// </summary>
    public partial class ModelForwardEngineer
    {
        /// <summary>
        /// Builds the table model from given meta data model
        /// </summary>
        /// <param name="meta"> The meta model </param>
        /// <returns> The table model </returns>
        public Table BuildTable(DbMetaObject meta)
        {
            // Only name, schema and columns are copied; foreign keys are built separately from
            // relationships.
            var table = new Table();
            table.Name = meta.TableName;
            table.Schema = meta.TableSchema;
            
            foreach (DbMetaElement element in meta.Elements)
            {
                table.Columns.Add(new TableColumn(element));
            }

            return table;
        }

        /// <summary>
        /// Builds foreign key model for given relationship model
        /// </summary>
        /// <param name="relationship"> The relationship model </param>
        /// <returns> The foreign key model </returns>
        public ForeignKey BuildForeignKey(DbRelationship relationship)
        {
            // The child table owns the key and the parent table is referenced, matching the
            // direction used when relationships are read back from foreign keys.
            var foreignKey = new ForeignKey(new TableInfo{Schema = relationship.ChildSchema, Name = relationship.ChildTableName}, new TableInfo{Schema = relationship.ParentSchema, Name = relationship.ParentTableName})
            {
                // The parent alias doubles as the constraint name, so two relationships with the
                // same parent alias produce clashing key names.
                Name = relationship.ParentAlias,
                ParentAlias = relationship.ParentAlias,
                ChildAlias = relationship.ChildAlias
            };

            foreach (DbRelationshipField field in relationship.Fields)
            {
                var foreignKeyCol = new ForeignKeyColumn
                {
                    PrimaryColumn = field.ParentColumnName,
                    ForeignColumn = field.ChildColumnName
                };

                foreignKey.Columns.Add(foreignKeyCol);
            }

            return foreignKey;
        }

        /// <summary>
        /// Builds a copy of the given table for new provider in the given schema
        /// </summary>
        /// <param name="table"> The source table </param>
        /// <param name="currentProvider"> The current provider </param>
        /// <param name="newProvider"> The new provider </param>
        /// <param name="newSchemaName"> The schema of the new table </param>
        /// <returns> The table model </returns>
        public Table BuildTableForNewProvider(Table table, IDbProvider currentProvider, IDbProvider newProvider, string newSchemaName)
        {
            var newTable = new Table();
            newTable.Name = table.Name;
            newTable.Schema = newSchemaName;

            foreach (TableColumn column in table.Columns)
            {
                var tableColumn = new TableColumn(column);

                SetNewProviderDataType(tableColumn, currentProvider, newProvider);

                newTable.Columns.Add(tableColumn);
            }

            return newTable;
        }

        /// <summary>
        /// Remaps a column's provider data type from the current provider to the new one
        /// </summary>
        /// <param name="column"> The column </param>
        /// <param name="currentProvider"> The provider whose type the column holds </param>
        /// <param name="newProvider"> The provider whose type the column gets </param>
        private void SetNewProviderDataType(TableColumn column, IDbProvider currentProvider, IDbProvider newProvider)
        {
            column.DbProviderType = currentProvider.ProviderType;
            newProvider.ChangeProvider(column, null);
            column.DbProviderType = newProvider.ProviderType;
        }

        /// <summary>
        /// Forward engineers script for a whole model
        /// </summary>
        /// <param name="model"> The data model </param>
        /// <param name="provider"> The provider </param>
        /// <param name="newProvider"> The new provider, if any </param>
        /// <param name="newSchema"> The schema used for the new provider </param>
        /// <returns> The script string </returns>
        public string[] GenerateScript(DbDataModel model, IDbProvider provider, IDbProvider newProvider, string newSchema)
        {
            // Every table script is added before any foreign key script, so each key's referenced
            // tables already exist when the script runs in order.
            var list = new List<string>();
            foreach (DbMetaObject meta in model.MetaObjects)
            {
                var table = BuildTable(meta);

                // With no new provider the table keeps its own schema and types and the newSchema
                // argument is ignored.
                if (newProvider != null)
                {
                    table = BuildTableForNewProvider(table, provider, newProvider, newSchema);
                }

                // Scripts are always generated by the current provider, even when a new provider
                // was used to retype the table.
                string[] tableScript = provider.GetCreateTableScript(table, false);
                list.AddRange(tableScript);
            }

            foreach (DbRelationship relationship in model.Relationships)
            {
                ForeignKey fk = BuildForeignKey(relationship);
                string fkScript = provider.GetCreateForeignKeyScript(fk);
                list.Add(fkScript);
            }

            return list.ToArray();
        }
    }
}
