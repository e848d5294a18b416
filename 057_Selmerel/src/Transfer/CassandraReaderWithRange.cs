/*
 * Reads one partition of a Cassandra table by appending a partition key range condition to the
 * base reader's query.
 */
using Selmerel.Core;
using Selmerel.NoSql;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	internal class CassandraReaderWithRange : CassandraReader
	{
		private readonly int PartitionIndex;

		public CassandraReaderWithRange(DataflowItemDataSourceCassandra itemData, IFlowRuntimeContext context, int partitionIndex) : base(context, itemData)
		{
			PartitionIndex = partitionIndex;
		}

		/// <summary>
		/// The condition is joined with AND when a where clause is configured, and starts a WHERE
		/// otherwise.
		/// </summary>
		protected override string GetCql()
		{
			var baseReaderCql = base.GetCql();
			var partitionWhere = GetPartitionWhere();
			var isFilteringLogicExists = !string.IsNullOrWhiteSpace(ItemData.ReaderOptions.WhereClause);

			baseReaderCql += $"\n{(isFilteringLogicExists ? "AND" : "WHERE")} {partitionWhere}\n";

			return baseReaderCql;
		}

		/// <summary>
		/// PartitionKeyValues act as boundaries. With PartitionCount 3 and values [a, b], partition
		/// 0 reads key &lt; a, partition 1 reads a &lt;= key &lt; b, and partition 2 reads key
		/// &gt;= b. The key name is quoted, with inner quotes doubled.
		/// </summary>
		private string GetPartitionWhere()
		{
			var allowPartitionFiltering = ItemData.ReaderOptions.AllowPartitionFilter ? "ALLOW FILTERING" : string.Empty;
			var keyField = $"\"{ItemData.ReaderOptions.PartitionKeyField?.Replace("\"", "\"\"")}\"";

			if (PartitionIndex == 0)
			{
				var value = GetPartitionKeyValue(0);
				return $"{keyField} < {value}\n {allowPartitionFiltering}";
			}

			if (PartitionIndex == ItemData.ReaderOptions.PartitionCount - 1)
			{
				return $"{keyField} >= {GetPartitionKeyValue(ItemData.ReaderOptions.PartitionCount - 2)}\n{allowPartitionFiltering}";
			}

			var value1 = GetPartitionKeyValue(PartitionIndex - 1);
			var value2 = GetPartitionKeyValue(PartitionIndex);

			return $"{keyField} >= {value1} and {keyField} < {value2}\n {allowPartitionFiltering}";

		}

		/// <summary>
		/// The index is clamped to PartitionCount - 2, the last boundary. The value is converted to
		/// the key field's data type and then written as a CQL literal.
		/// </summary>
		private object GetPartitionKeyValue(int partitionIndex)
		{
			var value = ItemData.ReaderOptions.PartitionKeyValues[System.Math.Min(partitionIndex, ItemData.ReaderOptions.PartitionCount - 2)];

			Layout.Fields.TryGet(ItemData.ReaderOptions.PartitionKeyField, out var field);

			var convertedValue = ValueConverter.ChangeType(value, field.DataType);

			return CassandraTypeMapper.GetDatabaseString(convertedValue, field.DataType);
		}
	}
}
