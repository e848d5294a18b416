using System.Collections;
using System.Data;
using Selmerel.Core;
using Selmerel.Transfer.Log;

namespace Selmerel.Transfer.Server
{
	/// <summary>
	/// Turns one page of a transfer log into a DataSet for the log grid. The layouts are the log's
	/// first (source) and second (destination) layouts.
	/// </summary>
	public abstract class BaseLogDataFormatter
	{
		protected LogFilter Filter;

		public DataSet GetDataSet(LogLevelType logLevel, TransferLogReader reader, int startIndex, int count)
		{
			return GetDataSet(reader, reader.GetItems(logLevel, startIndex, count));
		}

		public DataSet GetDataSet(LogFilter filter, TransferLogReader reader, int startIndex, int count)
		{
			Filter = filter;
			return GetDataSet(reader, reader.GetItems(filter, startIndex, count));
		}

		private DataSet GetDataSet(TransferLogReader reader, IEnumerable items)
		{
			var sourceLayout = reader.Layouts[0];
			var destinationLayout = reader.Layouts[1];
			var dataSet = InitDataSet(sourceLayout, destinationLayout, reader.DocumentInfo?.DestinationType);

			foreach (TransferLogItem item in items)
			{
				AddRecord(dataSet, item, sourceLayout, destinationLayout);
			}

			return dataSet;
		}

		protected abstract DataSet InitDataSet(MetaObject sourceLayout, MetaObject destLayout, string destinationType);

		protected abstract void AddRecord(DataSet dataSet, TransferLogItem item, MetaObject sourceLayout, MetaObject destinationLayout);
	}
}
