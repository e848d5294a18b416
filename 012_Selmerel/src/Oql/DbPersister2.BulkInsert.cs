using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.Oql;

public partial class DbPersister2<T>
{
    /// <summary>
    /// Inserts the entities batch by batch. Each batch is put in a DataTable, from which
    /// <see cref="CreateBulkInsertOptions"/> makes the options, and is written with one
    /// parameterized insert command run once per entity. Without a transaction from the caller
    /// each batch runs in a transaction of its own, so a batch is written whole or not at all. A
    /// batchSize of 0 or less writes everything as one batch. Generated keys are not read back
    /// into the entities.
    /// </summary>
    public Task BulkInsertAsync(IEnumerable<T> entities, IDbConnection connection, IDbTransaction transaction = null,
        int batchSize = 1000, CancellationToken cancellationToken = default)
    {
        var items = entities.ToList();
        var size = batchSize > 0 ? batchSize : Math.Max(items.Count, 1);

        for (var start = 0; start < items.Count; start += size)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var batch = items.GetRange(start, Math.Min(size, items.Count - start));
            PreprocessEntities(batch, connection, transaction);
            var options = CreateBulkInsertOptions(BuildBulkInsertDataTable(batch));
            InsertBatch(batch, options, connection, transaction);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Options for writing one batch to the table of T. CopyOptions with
    /// <see cref="BulkCopyOptions.KeepIdentity"/> keeps the values of the system-generated column
    /// given in the entities; the persister sets it when built with allowIdentityKeyInsertion.
    /// </summary>
    protected virtual BulkInsertOptions CreateBulkInsertOptions(DataTable dataTable)
    {
        var tableInfo = SqlDomBuilder.GetTableInfo(typeof(T));
        return new BulkInsertOptions
        {
            TableName = Provider.BuildTableName(tableInfo),
            TableInfo = tableInfo,
            DataTable = dataTable,
            DbInfo = ActiveDbInfo,
            itemCount = dataTable.Rows.Count,
            CopyOptions = AllowIdentityKeyInsertion ? BulkCopyOptions.KeepIdentity : 0
        };
    }

    /// <summary>
    /// One column per persistable column of T, named as in the database, holding the values as
    /// they are written (enums, XML and the like already converted); null becomes DBNull.
    /// </summary>
    private DataTable BuildBulkInsertDataTable(IEnumerable<T> batch)
    {
        var columns = SqlDomBuilder.GetColumns(typeof(T)).ToList();
        var dataTable = new DataTable(SqlDomBuilder.GetTableInfo(typeof(T)).Name);
        foreach (var info in columns)
        {
            dataTable.Columns.Add(SqlDomBuilder.GetColumn(info).Name, typeof(object));
        }

        foreach (var entity in batch)
        {
            dataTable.Rows.Add(columns.Select(info => SqlDomBuilder.GetParameterValue(info, entity) ?? DBNull.Value)
                .ToArray());
        }

        return dataTable;
    }

    private void InsertBatch(IReadOnlyList<T> batch, BulkInsertOptions options, IDbConnection connection,
        IDbTransaction transaction)
    {
        var keepIdentity = (options.CopyOptions & BulkCopyOptions.KeepIdentity) != 0 &&
                           SqlDomBuilder.SystemGeneratedColumn != null;
        var ownTransaction = transaction == null ? connection.BeginTransaction() : null;
        var activeTransaction = transaction ?? ownTransaction;

        try
        {
            // Databases that refuse explicit values in an identity column (IDENTITY_INSERT on SQL
            // Server) are told to take them for the length of the batch; elsewhere the script is
            // empty.
            var allowExplicitIdentity = keepIdentity
                ? Provider.GetDisableIdentityGenerationScript(options.TableInfo)
                : string.Empty;
            if (!string.IsNullOrEmpty(allowExplicitIdentity))
                Provider.ExecuteNonQuery(allowExplicitIdentity, connection, activeTransaction);

            using (var command = SqlDomBuilder.BuildInsertCommandWithParams(typeof(T), keepIdentity))
            {
                command.Connection = connection;
                command.Transaction = activeTransaction;

                foreach (var entity in batch)
                {
                    SqlDomBuilder.SetParameterValues(command, entity, true);
                    if (keepIdentity)
                    {
                        Provider.SetParameterValue(command, command.Parameters.Count - 1,
                            SqlDomBuilder.GetParameterValue(SqlDomBuilder.SystemGeneratedColumn, entity));
                    }

                    Provider.ExecuteNonQuery(command);
                }
            }

            if (!string.IsNullOrEmpty(allowExplicitIdentity))
            {
                Provider.ExecuteNonQuery(Provider.GetEnableIdentityGenerationScript(options.TableInfo), connection,
                    activeTransaction);
            }

            ownTransaction?.Commit();
        }
        catch
        {
            ownTransaction?.Rollback();
            throw;
        }
        finally
        {
            ownTransaction?.Dispose();
        }
    }
}
