using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

using Core;
using System.Collections.Generic;

/// <summary>
/// Per-run state for merging. PreviousOutput is non-null only while a merged record is pending.
/// </summary>
internal class ManyToOneContextBase
{
    internal int NextMapIndex;                                      // Index of next mapped input stream
    internal RecordObject PreviousInput;                            // The previous input record, i.e. a certain input type
    internal RecordObject PreviousMappedInput;                      // The previous mapped input – used for map processing
    internal IDataObject PreviousOutput;                        // The joined record currently being processed
}

/// <summary>
/// Variant that collects the merged outputs in a list instead of raising them as completed tasks.
/// </summary>
internal class ManyToOneContext : ManyToOneContextBase
{
	readonly List<IDataflowTask> InputRecords = new();
	readonly List<IDataObject> OutputRecords = new();

	readonly ManyToOneProcessor Processor;

	public ManyToOneContext(ManyToOneProcessor processor)
	{
		Processor = processor;
	}

	internal void ProcessMapped(RecordObject mapped)
	{
        if (PreviousInput == null || Processor.Comparers[0].Compare(PreviousInput, mapped) == 0)
        {
	        SetValuesToOutput(mapped);
        }
		else
		{
			// Release old record
			ReleaseOutput();

			// New Record -> Context
			SetValuesToOutput(mapped);
		}
	}

	private void SetValuesToOutput(RecordObject mapped)
	{
		PreviousOutput = Processor.SetValuesToOutput(mapped, PreviousOutput, this);

		PreviousInput = mapped;
	}

	private void ReleaseOutput()
	{
		OutputRecords.Add(PreviousOutput);

		PreviousOutput = null;
		PreviousInput = null;
	}

	/// <summary>
	/// Replays the stored inputs through mapping and merging, then adds the output still pending at
	/// the end.
	/// </summary>
	public void EndOfInput()
	{
		foreach (var task in InputRecords)
		{
			var results = Processor.MapData(task, this);

			foreach (var mapped in results)
			{
				task.Mapped = mapped;
				ProcessMapped(mapped);
			}
		}

        if (PreviousOutput != null)
            OutputRecords.Add(PreviousOutput);
	}
}
