/*
 * Implements the SAP SQL Anywhere driver, which the attribute registers under the key
 * SapSqlAnywhere. ExecuteBulkCopyCommand derives an unqualified destination table name, streams
 * the reader from GetDataReader through SABulkCopy with columns mapped by position, and wraps any
 * failure in DbProviderException. CreateParameter retypes BFile parameters to LongBinary.
 */
using System.Data;
using System.Data.Common;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using Sap.Data.SQLAnywhere;
using DbProviderException = Selmerel.Core.DbProviderException;
using SelmerelDbType = Selmerel.Core.CoreDbType;
using SADbType = Sap.Data.SQLAnywhere.SADbType;

namespace Selmerel.Database2;

[Selmerel.Packaging.DbProvider("SapSqlAnywhere", DataProviderType.SapSqlAnywhere, "SAP SQL Anywhere")]
public class SqlAnywhereDbProviderDriver : DbProviderDriverBase
{
    /// <summary>
    /// Gives the base the embedded SQL Anywhere type-mapping resource, the SADbType enum and the
    /// client factory.
    /// </summary>
    public SqlAnywhereDbProviderDriver()
        : base(
            "Selmerel.Database.Drivers.SAP_Sql_Anywhere.SqlAnywhereDataTypes.xml", 
            typeof(SADbType), 
            SAFactory.Instance)
    {
    }

    protected override IDbProvider CreateProviderImp()
    {
        return new SqlAnywhereDbProvider(this);
    }

    protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
    {
        return new SqlAnywhereConnectionStringBuilder();
    }
    
    public override void ExecuteBulkCopyCommand(IDbConnection connection, IDbTransaction transaction, BulkInsertOptions options)
    {
        try
        {
            var copyOptions = (SABulkCopyOptions)Enum.ToObject(typeof(SABulkCopyOptions), options.CopyOptions);

            using (var bulkCopy = new SABulkCopy((SAConnection)connection, copyOptions, (SATransaction)transaction))
            {
                bulkCopy.BulkCopyTimeout = options.DbInfo.CommandTimeOut;

                // The table name comes from TableInfo.Name rather than TableName. It is passed
                // through RemoveChars('"') and split on '.'. When there is more than one part, the
                // second one is used, so dbo.Orders becomes Orders and a.b.c becomes b.
                var tableNameElements = options.TableInfo.Name.RemoveChars('"').Split(".");
                bulkCopy.DestinationTableName = tableNameElements.Length > 1 
                    ? tableNameElements.GetAt(1) 
                    : tableNameElements.GetAt(0);
                // BatchSize equals itemCount, so a load of itemCount rows goes in one batch.
                bulkCopy.BatchSize = options.itemCount;

                WriteFromDataReader(options, bulkCopy);

                // Close runs before disposal only when the write succeeds; otherwise the exception
                // skips it.
                bulkCopy.Close();
            }
        }
        catch (Exception ex)
        {
            throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.ErrorExecutingBulkInsert_P0.Text, ex.Message), ex);
        }
    }

    protected void WriteFromDataReader(BulkInsertOptions options, SABulkCopy bulkCopy)
    {
        using (var reader = GetDataReader(options))
        {
            // Mappings pair a source ordinal with a destination name. The i-th schema row
            // describes reader column i, so colIndex links it to the name in column 0, and a blank
            // name throws.
            var colIndex = 0;
            foreach (DataRow schemaRow in reader.GetSchemaTable().Rows)
            {
                var columnName = schemaRow[0] as string;
                if (string.IsNullOrWhiteSpace(columnName)) throw new CPException(Selmerel.Localization.Localizable.Messages.ColumnNameWasEmtpy.Text);
                bulkCopy.ColumnMappings.Add(colIndex++, columnName);
            }

            bulkCopy.WriteToServer(reader);
        }
    }
    
    public override DbParameter CreateParameter(string parameterName, SelmerelDbType type)
    {
        var dbParameter = (SAParameter)base.CreateParameter(parameterName, type);

        // After the base builds the parameter, a BFile parameter is retyped as LongBinary; every
        // other type keeps the base mapping.
        if (type == SelmerelDbType.BFile)
            dbParameter.SADbType = SADbType.LongBinary;

        return dbParameter;
    }
}
