using System;
using System.Data;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Updates each batch with one parameterized UPDATE whose parameters are bound to arrays: the
    /// new values of the writeable columns and the key values that select the rows.
    /// </summary>
    internal class TableWriterParameterArrayUpdate : TableWriterWithBulkDataContainer
    {
        private const string KeyParameterPrefix = "k_";

        public TableWriterParameterArrayUpdate(TableWriterContext context) : base(context)
        {
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new BulkLoadDataContainerParameterArraysUpdate(WriterContext);
        }

        protected override void SendDataToDatabase(IBulkLoadDataContainer container, IDbConnection connection)
        {
            var arrays = (BulkLoadDataContainerParameterArraysUpdate)container;
            // The container holds the writeable fields in layout order and the keys in
            // KeyFieldNames order, the same orders used here.
            var fields = WriterContext.WriteableFields.ToArray();
            var keys = WriterContext.KeyFieldNames.Select(name => (DbLayoutField)DbLayout.Fields[name, true]).ToArray();
            var rowCount = arrays.WrittenCount;

            using var command = Provider.CreateCommand();
            var sets = string.Join(", ", fields.Select(field =>
                $"{Provider.BuildColumnName(field.ColumnName)} = {Provider.GetParameterMarker(field.Name)}"));
            var where = string.Join(" AND ", keys.Select(key =>
                $"{Provider.BuildColumnName(key.ColumnName)} = {Provider.GetParameterMarker(KeyParameterPrefix + key.Name)}"));
            command.CommandText = $"UPDATE {WriterContext.TableName} SET {sets} WHERE {where}";

            for (var i = 0; i < fields.Length; i++)
            {
                Provider.AddParameterType(command, fields[i].Name, fields[i].CoreDbType);
                ((IDataParameter)command.Parameters[i]).Value = arrays.RecordsToWrite[i].Take(rowCount).ToArray();
            }

            for (var i = 0; i < keys.Length; i++)
            {
                Provider.AddParameterType(command, KeyParameterPrefix + keys[i].Name, keys[i].CoreDbType);
                ((IDataParameter)command.Parameters[fields.Length + i]).Value = arrays.WhereKeyValues[i].Take(rowCount).ToArray();
            }

            command.Connection = connection;
            command.Transaction = Transaction;

            try
            {
                Provider.ExecuteBulkCommand(command, rowCount);
            }
            catch (Exception e) when (e is not DbProviderException)
            {
                throw new DbProviderException(string.Format(Messages.ErrorInBulkCommand_P0.Text, e.Message), e);
            }
        }
    }
}
