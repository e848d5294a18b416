using System;
using System.Data;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Inserts each batch with one parameterized INSERT whose parameters are bound to arrays, one
    /// array per writeable column with one slot per record.
    /// </summary>
    internal class TableWriterParameterArrayInsert : TableWriterWithBulkDataContainer
    {
        public TableWriterParameterArrayInsert(TableWriterContext context) : base(context)
        {
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new BulkLoadDataContainerParameterArraysInsert(WriterContext);
        }

        protected override void SendDataToDatabase(IBulkLoadDataContainer container, IDbConnection connection)
        {
            var arrays = (BulkLoadDataContainerParamArrays)container;
            // The container holds the writeable fields in layout order, the same order used here.
            var fields = WriterContext.WriteableFields.ToArray();
            var rowCount = arrays.WrittenCount;

            using var command = Provider.CreateCommand();
            var columns = string.Join(", ", fields.Select(field => Provider.BuildColumnName(field.ColumnName)));
            var markers = string.Join(", ", fields.Select(field => Provider.GetParameterMarker(field.Name)));
            command.CommandText = $"INSERT INTO {WriterContext.TableName} ({columns}) VALUES ({markers})";

            for (var i = 0; i < fields.Length; i++)
            {
                Provider.AddParameterType(command, fields[i].Name, fields[i].CoreDbType);
                ((IDataParameter)command.Parameters[i]).Value = arrays.RecordsToWrite[i].Take(rowCount).ToArray();
            }

            command.Connection = connection;
            command.Transaction = Transaction;

            try
            {
                Provider.ExecuteBulkCommand(command, rowCount);
            }
            catch (Exception e) when (e is not DbProviderException)
            {
                throw new DbProviderException(string.Format(Messages.ErrorExecutingBulkInsert_P0.Text, e.Message), e);
            }
        }
    }
}
