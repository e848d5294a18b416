/*
 * Runs the temp-table insert for PostgreSQL with tsvector columns. These columns are staged as
 * text in the temp table and converted with to_tsvector when rows are copied into the destination.
 * ProcessTempTableLayout records the tsvector field names that GetSql and the nested helper later
 * use, so it must run first.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

/// <summary>
/// Represents a class that performs Insert based on a comparison between
/// the destination table and a temporary table
/// </summary>
internal class DbWriterCommandInsertWithTempTablePostgreSql : DbWriterCommandInsertWithTempTable
{
    string[] VectorFieldNames;
    public DbWriterCommandInsertWithTempTablePostgreSql(CommandSetBase commandSet) : base(commandSet)
    {
        _TempTableName = "INSYNC";
        _KeysOnly = false;
        DoRaiseWriteCompleted = true;
    }

    protected override DbLayout ProcessTempTableLayout()
    {
        // The names are collected from the destination layout before the base method builds the
        // temp layout.
        VectorFieldNames = Layout.Fields.Cast<DbLayoutField>()
            .Where(field => field.CoreDbType is CoreDbType.TsVector)
            .Select(item => item.Name)
            .ToArray();

        var tempLayout = base.ProcessTempTableLayout();

        foreach (var name in VectorFieldNames)
        {
            var field = (DbLayoutField)tempLayout.Fields[name, true];
            // Retyping the field to String/Text lets the temp table hold the vector as plain text.
            field.DataType = DataType.String;
            field.CoreDbType = CoreDbType.Text;
            // The database type name is recomputed so that it matches the new text type.
            var dbType = DbInfo.GetProvider().DbTypeProcessor.GetDbDataType(field, DbInfo, true);
            field.DbDataTypeName = dbType.Name;
        }
        return tempLayout;
    }

    protected override string[] GetSql()
    {
        var insertContext = CreateTableWriterContext();
        insertContext.DbAction = DatabaseAction.Inserted;

        // PreserveSystemGeneratedKeys follows the writer option.
        var helper = new SyncEltHelperPostgreSqlTsVector(CommandSet.Layout, DbInfo, TableInfo, TempTable.FullTableName, CommandSet.Options.KeyFields.ToArray(), VectorFieldNames)
        {
            PreserveSystemGeneratedKeys = WriterOptions.PreserveSystemGeneratedIds
        };

        // Only fields the insert context marks as writeable are included in the insert.
        var script = helper.BuildSyncInsert(item => insertContext.WriteableFieldIndexes.ContainsKey(item.Index), false);
        var sqlScript = DbInfo.CreateSqlCodeGenerator(script).GenerateSql();

        return new[]
        {
            sqlScript
        };
    }

    /// <summary>
    /// Replaces each tsvector column's value with to_tsvector applied to the same column read
    /// through the temp table alias. Every other column keeps the base behaviour.
    /// </summary>
    private class SyncEltHelperPostgreSqlTsVector : SyncEltHelper
    {
        private string[] VectorFieldNames;

        public SyncEltHelperPostgreSqlTsVector(DbLayout layout, DatabaseInfo dbInfo, TableInfo tableInfo, string tempTableName, string[] keys, string[] vectorFieldNames) : base(layout, dbInfo, tableInfo, tempTableName, keys)
        {
            this.VectorFieldNames = vectorFieldNames;
        }


        protected override SqlSelectItem GetFieldValue(DbLayoutField field)
        {
            return
                !VectorFieldNames.Contains(field.Name) ?
                base.GetFieldValue(field) :
            new SqlSelectItemExpression(new SqlFunction()
            {
                Name = "to_tsvector",
                Parameters = new SqlExpressionList
                {
                    new SqlColumn
                    {
                        Name = field.ColumnName,
                        TableAlias = TempAlias
                    }
                }
            }, null);
        }
    }
}
