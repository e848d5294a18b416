/*
 * Groups consecutive data objects that share the same first value and writes each group as one
 * line of chat JSON. ProcessData buffers items until that value changes, then flushes the previous
 * group. The caller must call ProcessCollectedData at the end to write the final group.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.OpenAi;

internal class TrainingDataManager
{
	private readonly StreamWriter _writer;
	private readonly List<IDataObject> _data = new();

	public TrainingDataManager(StreamWriter writer)
	{
		_writer = writer;
	}

	public void ProcessData(IDataObject newItem)
	{
		if(_data.Count == 0)
		{
			_data.Add(newItem);
			return;
		}

		var firstItem = _data.First();

		// Ordinal comparison of the values' string forms; two null first values count as equal.
		bool idsAreEqual = string.CompareOrdinal(firstItem.GetValue(0)?.ToString(), newItem.GetValue(0)?.ToString()) == 0;

		if (idsAreEqual)
		{
			_data.Add(newItem);
		}
		else
		{
			ProcessCollectedData();
			_data.Add(newItem);
		}
	}

	public void ProcessCollectedData()
	{
		if(_data.Count == 0) return;

		var jsonObject = FineTuningDatasetJsonBuilder.BuildChatJson(_data);

		_writer.WriteLine(jsonObject);

		_data.Clear();
	}
}
