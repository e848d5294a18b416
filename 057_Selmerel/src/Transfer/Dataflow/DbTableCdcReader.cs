/*
 * Reader over the CDC layout that selects rows whose processed flag is 'N', ordered by the CDC
 * key. It records the smallest and largest key it returns so the processor can mark that range.
 * Open resets both bounds, so they describe only the current run.
 */
using System;
using System.Text;

namespace Selmerel.Transfer.Dataflow
{
	internal class DbTableCdcReader : DbReaderBase
	{
		private bool _FirstRun;
		private readonly int SurrogateKeyIndex;
		internal long MaxKeyValueLastRun;
		internal long MinKeyValueLastRun;

		public DbTableCdcReader(DbLayout layout, System.Data.IDbConnection connection)
			: base(layout, connection)
		{
			// Position of the key field in the layout, used to read the key from each record.
			SurrogateKeyIndex = layout.Fields.IndexOf(DataflowItemDataEventDbTableCdc.STR_CdcKeyField__);
		}

		private DbLayout DbLayout => Layout as DbLayout;

		public override string GetSql()
		{
			var query = DbLayout.BuildSelectFrom(DbInfo);

			// Either branch appends the same filter on the processed flag. ORDER BY then sorts by
			// key.
			if (_FirstRun && MaxKeyValueLastRun != long.MinValue)
			{
				BuildFirstRunWhere(query);
				_FirstRun = false;
			}
			else
			{
				BuildSubsequentRunWhere(query);
			}

			AddOrderBy(query);

			return query.ToString();
		}

		public override void Open()
		{
			// Sentinels: Min starts at Int64.MaxValue and Max at Int64.MinValue, so the first
			// record sets both. If nothing is read, they keep these values.
			MinKeyValueLastRun = Int64.MaxValue;

			MaxKeyValueLastRun = Int64.MinValue;
			base.Open();
		}

		private void BuildFirstRunWhere(StringBuilder query)
		{
			query.Append($"WHERE {DataflowItemDataEventDbTableCdc.STR_CdcProcessed__} = 'N'\n");
		}

		private void BuildSubsequentRunWhere(StringBuilder query)
		{
			query.Append($"WHERE {DataflowItemDataEventDbTableCdc.STR_CdcProcessed__} = 'N'\n");
		}

		private void AddOrderBy(StringBuilder query)
		{
			query.Append($"ORDER BY {DataflowItemDataEventDbTableCdc.STR_CdcKeyField__}\n");
		}

		protected override RecordObject ReadNextRecord()
		{
			var parentRecordObject = base.ReadNextRecord();

			if (parentRecordObject is null) 
				return null;

			// The key value must be boxed as a long for this cast. Example: keys 5 then 3 leave
			// Min 3 and Max 5.
			var surrogateKeyValue = (long)parentRecordObject.GetValue(SurrogateKeyIndex);
			MaxKeyValueLastRun = Math.Max(surrogateKeyValue, MaxKeyValueLastRun);
			MinKeyValueLastRun = Math.Min(surrogateKeyValue, MinKeyValueLastRun);
				
			return parentRecordObject;
		}
	}
}
