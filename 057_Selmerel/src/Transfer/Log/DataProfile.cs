using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Log;

/// <summary>
/// The profile of one transfer, written at the end of its log: record counts, the field
/// statistics of the source and destination objects and the pass and fail counts of the
/// validation rules of both layouts.
/// </summary>
public class DataProfile : SummaryDataProfile
{
	public DataProfile()
	{
	}

	public DataProfile(FieldLevelStatisticsType statisticsType)
	{
		FieldLevelStatisticsType = statisticsType;
		SourceFieldStats = new ObjectProfile(statisticsType);
		DestinationFieldStats = new ObjectProfile(statisticsType);
	}

	public DataProfile(BaseLayout source, BaseLayout destination, LogOptions options)
		: this(options.FieldLevelStatistics)
	{
		if (source != null)
		{
			SourceRuleStats.AddRange(source.ValidationRules.Cast<ValidationRule>().Select(rule => new ValidationRuleStats(rule)));
		}

		if (destination != null)
		{
			DestinationRuleStats.AddRange(destination.ValidationRules.Cast<ValidationRule>().Select(rule => new ValidationRuleStats(rule)));
		}
	}

	public FieldLevelStatisticsType FieldLevelStatisticsType { get; set; }

	public ObjectProfile SourceFieldStats { get; set; } = new();

	public ObjectProfile DestinationFieldStats { get; set; } = new();

	public List<ValidationRuleStats> SourceRuleStats { get; set; } = new();

	public List<ValidationRuleStats> DestinationRuleStats { get; set; } = new();

	public int InsertedCount { get; set; }

	public int UpdatedCount { get; set; }

	public int DeletedCount { get; set; }

	public int SkippedCount { get; set; }

	public int SkippedUpdateConditionFailedCount { get; set; }

	public int SkippedDbRecordIdenticalCount { get; set; }

	[XmlIgnore]
	public DisplayProfile DisplaySource => SourceFieldStats.BuildDisplayProfile();

	[XmlIgnore]
	public DisplayProfile DisplayDestination => DestinationFieldStats.BuildDisplayProfile();

	/// <summary>
	/// Counts one transferred record: its source records are read, its destination records are
	/// written unless skipped or in error, and the record counts once as in error (or else once
	/// as with warnings) when any of them is.
	/// </summary>
	public void AddToStats(TransferTask task)
	{
		lock (this)
		{
			RecordsRead += task.Source.Count;

			foreach (var record in task.Source)
			{
				SourceFieldStats.Update(record);
			}

			foreach (var record in task.Destination)
			{
				if (record.Skipped)
				{
					RecordsSkipped++;
					continue;
				}

				DestinationFieldStats.Update(record);

				if (!record.HasErrors)
				{
					RecordsWritten++;
					CountDatabaseAction(record);
				}
			}

			var records = task.Source.Concat(task.Destination).ToList();

			if (records.Any(record => record.HasErrors))
			{
				RecordsWithErrors++;
			}
			else if (records.Any(record => record.HasWarnings))
			{
				RecordsWithWarnings++;
			}
		}
	}

	/// <summary>
	/// Database counts of an error-free destination record, as NodeProfile keeps them per node.
	/// </summary>
	private void CountDatabaseAction(RecordObject record)
	{
		switch (record.DatabaseAction)
		{
			case DatabaseAction.Inserted:
				InsertedCount++;
				break;
			case DatabaseAction.Updated:
				UpdatedCount++;
				break;
			case DatabaseAction.Deleted:
				DeletedCount++;
				break;
			case DatabaseAction.Skipped:
				SkippedCount++;
				break;
			case DatabaseAction.SkippedDatabaseRecordIdentical:
				SkippedDbRecordIdenticalCount++;
				break;
			case DatabaseAction.SkippedUpdateConditionFailed:
				SkippedUpdateConditionFailedCount++;
				break;
		}
	}

	/// <summary>
	/// Counts one profiled object and adds it to the destination statistics.
	/// </summary>
	public void Add(IDataObject obj)
	{
		lock (this)
		{
			RecordsRead++;

			if (obj is RecordObject record)
			{
				if (record.HasErrors)
				{
					RecordsWithErrors++;
				}
				else
				{
					if (record.HasWarnings) RecordsWithWarnings++;

					CountDatabaseAction(record);
				}
			}

			DestinationFieldStats.Update(obj);
		}
	}
}
