/*
 * Keeps one record per processed task, built from its mapped data; here every record is handed out
 * and cleared at once.
 */
using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow;

public class ResponseBag
{
	protected readonly List<RecordObject> Records = new List<RecordObject>();

	public void Process(IDataflowTask task)
	{
		Records.Add(new RecordObject(task.Mapped));
	}

	public virtual IEnumerable<RecordObject> GetRecords()
	{
		return Records;
	}

	public virtual void ClearReleased()
	{
		Records.Clear();
	}

	public int RecordCount => Records.Count;
}
