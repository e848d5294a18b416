/*
 * A log entry for one processed record set. It keeps the source and destination layouts, which
 * aren't serialized, along with lists of records. From those records it derives error and warning
 * totals and a skipped flag.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.Log;

[Serializable]
public class TransferLogItem : LogItemBase
 {
   [XmlIgnore] public MetaObject DestinationLayout;

   [XmlElement] public ProcessingStep LastStepProcessed;

   [XmlAttribute] public string ProcessName;

   [XmlElement] public int RecordIndex;

   [XmlIgnore] public MetaObject SourceLayout;

   private List<LogItemRecord> _DestinationRecords = new List<LogItemRecord>();
   private List<LogItemRecord> _SourceRecords = new List<LogItemRecord>();

   public TransferLogItem()
    {
    }

    /// <summary>
    /// Fills only the destination list, with one LogItemRecord per RecordObject in
    /// task.Destination; SourceRecords stays empty.
    /// </summary>
    internal TransferLogItem(MetaObject source, MetaObject destination, Server.TransferTask task, LogLevelType logLevel)
    {
        SourceLayout = source;
        DestinationLayout = destination;

        foreach (RecordObject recordObject in task.Destination)
        {
            DestinationRecords.Add(new LogItemRecord(recordObject));
        }
    }

  /// <summary>
  /// Affects destination records only.
  /// </summary>
  public void RemoveWhitespacesInRecords()
  {
    foreach (var item in DestinationRecords)
    {
      item.RemoveWhiteSpaces();
    }
  }

  public List<LogItemRecord> DestinationRecords
  {
    get => _DestinationRecords;
    set => _DestinationRecords = value;
  }

  public List<LogItemRecord> SourceRecords
  {
    get => _SourceRecords;
    set => _SourceRecords = value;
  }

  /// <summary>
  /// Counts records whose status is Error or SkippedDueToError, from both the destination
  /// and source lists, so one record adds at most one.
  /// </summary>
  [XmlIgnore]
  public override int ErrorCount
  {
    get
    {
      int result = 0;

      foreach (LogItemRecord destinationRecord in DestinationRecords)
      {
        if (destinationRecord.RecordStatus == RecordStatus.Error
            || destinationRecord.RecordStatus == RecordStatus.SkippedDueToError)
        {
          result++;
        }
      }

      foreach (LogItemRecord sourceRecord in SourceRecords)
      {
        if (sourceRecord.RecordStatus == RecordStatus.Error
            || sourceRecord.RecordStatus == RecordStatus.SkippedDueToError)
        {
          result++;
        }
      }

      return result;
    }
  }

  /// <summary>
  /// Unlike ErrorCount, this adds each record's own warning count, so one record with 3 warnings
  /// adds 3.
  /// </summary>
  [XmlIgnore]
  public override int WarningCount
  {
    get
    {
      int result = 0;

      foreach (LogItemRecord logItemRecord in DestinationRecords)
      {
        result += logItemRecord.WarningCount;
      }

      foreach (LogItemRecord logItemRecord in SourceRecords)
      {
        result += logItemRecord.WarningCount;
      }

      return result;
    }
  }

  /// <summary>
  /// Decided from the first destination record only. It is true when there are no destination
  /// records, when that record's action is Deleted, Skipped or Updated, or when its status is
  /// SkippedDueToError or DbUpdateConditionFailed. A first record that was Inserted and has neither
  /// status gives false.
  /// </summary>
  [XmlIgnore]
  public bool IsSkipped
  {
    get
    {
      return DestinationRecords.Count == 0
        || (DestinationRecords[0].DatabaseAction == DatabaseAction.Deleted ||
            DestinationRecords[0].DatabaseAction == DatabaseAction.Skipped ||
            DestinationRecords[0].DatabaseAction == DatabaseAction.Updated)
        || (DestinationRecords[0].RecordStatus == RecordStatus.SkippedDueToError ||
            DestinationRecords[0].RecordStatus == RecordStatus.DbUpdateConditionFailed);
    }
  }
 }
