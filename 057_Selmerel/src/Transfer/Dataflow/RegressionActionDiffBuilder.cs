/*
 * Compares a baseline run and a current run of one dataflow action record by record, then writes
 * the current records into a regression profile with any mismatch messages attached. The
 * file-level entry finds both log paths and the output path and passes them to the action-level
 * builder. That builder reads both logs in step and sends each current record through the profile
 * processor. Each record comparison checks messages, elements, referenced objects and children in
 * that order, and recurses into referenced and child records. Every difference becomes an error
 * message added to the current record; the baseline is only read.
 */
using System.Collections;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Log;

namespace Selmerel.Transfer.Dataflow;

internal class RegressionActionDiffBuilder
{
    /// <summary>
    /// Pairs the nth current item with the nth baseline item. A surplus on either side ends in one
    /// error trace. Any failure is rethrown as a TransferException that keeps the original as its
    /// inner exception.
    /// </summary>
    public void BuildDiffProfiler(RegressionBuildActionDiffProfilerModel builderOptions)
    {
        try
        {
            using var baselineReader = new TransferLogReader(builderOptions.BaselineFilePath);
            using var currentReader = new TransferLogReader(builderOptions.CurrentFilePath);

            using var processor = new RegressionProfileProcessor(builderOptions.ActionName, builderOptions.OutputFilePath, builderOptions.StatisticsType);
            processor.Initialize();

            var baselineLayout = baselineReader.Layouts[1];
            // Layout names come from the file names, so a path ending in Orders.prof gives
            // "__Regression_Orders". The renaming happens before any record object is built from
            // the layout.
            baselineLayout.Name = "__Regression_" + FilePath.GetFileNameWithoutExtension(builderOptions.BaselineFilePath);

            var currentLayout = currentReader.Layouts[1];
            currentLayout.Name = "__Regression_" + FilePath.GetFileNameWithoutExtension(builderOptions.CurrentFilePath);

            var currentRecordEnum = currentReader.Items.GetEnumerator();
            var baselineRecordEnum = baselineReader.Items.GetEnumerator();
            // The current log drives the loop. If the baseline runs out first, the error is traced
            // and the remaining current records are neither compared nor written.
            while (currentRecordEnum.MoveNext())
            {
                if (!baselineRecordEnum.MoveNext())
                {
                    builderOptions.Results.Trace.Add(Localizable.Messages.CurrentProfileHasMoreRecordsThanBaselineProfile.Text, TraceSeverity.Error, TraceEvent.InvalidOperation);
                    break;
                }
                // Only the first destination record of each log item is built and compared.
                var currentRecord = ((TransferLogItem)currentRecordEnum.Current).DestinationRecords[0].BuildObject(currentLayout);
                var baselineRecord = ((TransferLogItem)baselineRecordEnum.Current).DestinationRecords[0].BuildObject(baselineLayout);
                // The comparison adds its messages to currentRecord itself, so the record checked
                // and written below already carries them.
                CompareRecords(baselineRecord, currentRecord);
                if (currentRecord.HasRegression)
                {
                    // One regressed record is enough to mark the whole action DataDifferent. Every
                    // paired record is written, regressed or not.
                    builderOptions.Results.RecordLevelResultType = DataflowActionRegressionResultType.DataDifferent;
                }
                processor.Write(currentRecord);
            }

            // Baseline items still left at this point mean the baseline log is longer than the
            // current one.
            if (baselineRecordEnum.MoveNext())
            {
                builderOptions.Results.Trace.Add(Localizable.Messages.CurrentProfileHasMoreRecordsThanBaselineProfile.Text, TraceSeverity.Error, TraceEvent.InvalidOperation);
            }
        }
        catch (Exception ex)
        {
            throw new TransferException(ex.Message, ex);
        }
    }

    /// <summary>
    /// Returns null without building anything when either the baseline or the current log for the
    /// action is missing. Otherwise it builds the diff profile and returns the path it was written
    /// to.
    /// </summary>
    public string BuildDiffProfiler(RegressionBuildDiffProfilerModel builderOptions)
    {
        var actionName = builderOptions.Results.Name;
        var baselineFilePath = builderOptions.Properties.GetActionFilePath(builderOptions.DocumentFilePath, RegressionType.Baseline, actionName);
        var currentFilePath = builderOptions.Properties.GetActionFilePath(builderOptions.DocumentFilePath, RegressionType.Current, actionName);
        if (!FilePath.FileExists(baselineFilePath) || !FilePath.FileExists(currentFilePath))
        {
            return null;
        }

        var profilePath = builderOptions.Properties.GetActionDiffProfileFilePath(builderOptions.DocumentFilePath, actionName);
        var regressionBuildActionDiffProfilerModel = new RegressionBuildActionDiffProfilerModel
        {
            Results = builderOptions.Results,
            ActionName = actionName,
            BaselineFilePath = baselineFilePath,
            CurrentFilePath = currentFilePath,
            OutputFilePath = profilePath,
            StatisticsType = builderOptions.StatisticsType,
        };
        BuildDiffProfiler(regressionBuildActionDiffProfilerModel);
        return profilePath;
    }

    /// <summary>
    /// Compares one pair of records without touching any log or profile. Returns the same current
    /// instance, now carrying any mismatch messages.
    /// </summary>
    public static RecordObject BuildDiff(RecordObject baseline, RecordObject current)
    {
        var diff = new RegressionActionDiffBuilder();
        diff.CompareRecords(baseline, current);
        return current;
    }
    private void CompareRecords(RecordObject baseline, RecordObject current)
    {
        // Messages are compared first, before the element step adds its own error messages to
        // current. That way those added messages are not counted as differences in the record's
        // own messages.
        CompareMessages(baseline, current);
        CompareElements(baseline, current);
        CompareReferenced(baseline, current);
        CompareChildren(baseline, current);
    }

    /// <summary>
    /// A child count mismatch is reported once and ends the child comparison for this record.
    /// Otherwise each child collection is compared pairwise up to the shorter length: with 4
    /// baseline and 3 current records, the count message is added and records 0 to 2 are compared
    /// recursively.
    /// </summary>
    private void CompareChildren(RecordObject baseline, RecordObject current)
    {
        if (current.Meta.Children.Count != baseline.Meta.Children.Count)
        {
            current.Messages.Add(string.Format(Localizable.Messages.BaselineChildCountP0DoesNotMatchCurrentChildCountP1.Text, baseline.Meta.Children.Count, current.Meta.Children.Count), LogMessageType.Error);
            return;
        }

        for (var childIndex = 0; childIndex < current.Meta.Children.Count; childIndex++)
        {
            var currentChildRecords = (IList)current.GetChild(childIndex);
            var baselineChildRecords = (IList)baseline.GetChild(childIndex);
            if (currentChildRecords.GetCount() != baselineChildRecords.GetCount())
            {
                current.Messages.Add(string.Format(Localizable.Messages.ChildCollectionP0RecordCountInBaselineP1DoesNotMatchCurrentP2.Text, current.Meta.GetChildAt(childIndex).Name, baselineChildRecords.GetCount(), currentChildRecords.GetCount()), LogMessageType.Error);
            }
            var commonRecordCount = Math.Min(currentChildRecords.GetCount(), baselineChildRecords.GetCount());
            for (var recordIndex = 0; recordIndex < commonRecordCount; recordIndex++)
            {
                CompareRecords(baselineChildRecords[recordIndex] as RecordObject, currentChildRecords[recordIndex] as RecordObject);
            }
        }
    }


    private void CompareElements(RecordObject baseline, RecordObject current)
    {
        // Iterates over the baseline's element count; a baseline element that the current record
        // lacks is reported as a value mismatch.
        for (int elementIndex = 0; elementIndex < baseline.Meta.Elements.Count; elementIndex++)
        {
            if (elementIndex >= current.Meta.Elements.Count)
            {
                // string.Format renders the null argument as empty text, so the message shows the
                // baseline value with nothing beside it.
                current.Messages.Add(string.Format(Localizable.Messages.BaselineValuesP0AndCurrentValueP1DoNotMatch.Text, baseline[elementIndex], null), LogMessageType.Error);
                continue;
            }
            CompareElementValues(baseline, current, elementIndex);
        }
    }

    /// <summary>
    /// Referenced objects are paired by index. A count mismatch, or the first index where only one
    /// side has an object, adds one message and ends the comparison, so later indexes go unchecked.
    /// Indexes null on both sides are skipped, and pairs that both exist are compared recursively.
    /// </summary>
    private void CompareReferenced(RecordObject baseline, RecordObject current)
    {
        if (current.Meta.Referenced.Count != baseline.Meta.Referenced.Count)
        {
            current.Messages.Add(
                string.Format(Localizable.Messages.BaselineReferencedCountP0DoesNotMatchCurrentReferencedCountP1.Text, baseline.Meta.Referenced.Count, current.Meta.Referenced.Count), LogMessageType.Error);
            return;
        }

        for (int referencedIndex = 0; referencedIndex < current.Meta.Referenced.Count; referencedIndex++)
        {
            if (current.IsReferencedNull(referencedIndex) && baseline.IsReferencedNull(referencedIndex)) continue;

            if (current.IsReferencedNull(referencedIndex) && !baseline.IsReferencedNull(referencedIndex))
            {
                current.Messages.Add(
                    string.Format(Localizable.Messages.ReferencedObjectP0ExistsInBaselineButDoesNotExistInCurrent.Text, current.Meta.GetReferencedAt(referencedIndex).Name), LogMessageType.Error);
                return;
            }

            if (!current.IsReferencedNull(referencedIndex) && baseline.IsReferencedNull(referencedIndex))
            {
                current.Messages.Add(
                    string.Format(Localizable.Messages.ReferencedObjectP0ExistsInCurrentButDoesNotExistInBaseline.Text, current.Meta.GetReferencedAt(referencedIndex).Name), LogMessageType.Error);
                return;
            }

            CompareRecords(baseline.GetReferenced(referencedIndex) as RecordObject, current.GetReferenced(referencedIndex) as RecordObject);
        }
    }

    private void CompareMessages(RecordObject baseline, RecordObject current)
    {
        if (!baseline.HasMessages && !current.HasMessages) return;

        if (baseline.Messages.Count != current.Messages.Count)
        {
            current.Messages.Add(string.Format(Localizable.Messages.BaselineMessageCountP0DoesNotMatchCurrentMessageCountP1.Text, baseline.Messages.Count, current.Messages.Count), LogMessageType.Error);
            return;
        }

        // Mismatch notes are collected and appended after the loop. Adding them to
        // current.Messages inside the loop would raise the count the loop runs to and push the
        // index past the baseline's messages.
        var mismatchedMessages = new List<LogMessageInfo>();
        for (int messageIndex = 0; messageIndex < current.Messages.Count; messageIndex++)
        {
            CompareMessage(baseline, current, messageIndex, mismatchedMessages);
        }

        if (mismatchedMessages.Count > 0)
        {
            current.Messages.AddRange(mismatchedMessages);
        }
    }

    private void CompareMessage(RecordObject baseline, RecordObject current, int messageIndex, List<LogMessageInfo> messages)
    {
        var currentMessage = current.Messages[messageIndex];
        var baselineMessage = baseline.Messages[messageIndex];

        // A pair differs when field name, message type or text differ. The note records only the
        // index, so a differing second message gives a note with index 1.
        if (currentMessage.FieldName != baselineMessage.FieldName || currentMessage.MessageType != baselineMessage.MessageType || currentMessage.Message != baselineMessage.Message)
        {
            messages.Add(new LogMessageInfo()
            {
                Message = string.Format(Localizable.Messages.RecordMessageP0DoestNotMatchBetweenBaselineAndCurrentReocrds.Text, messageIndex),
                MessageType = LogMessageType.Error
            });
        }
    }

    private void CompareElementValues(RecordObject baseline, RecordObject current, int elementIndex)
    {
        var baselineValue = baseline[elementIndex];
        var currentValue = current[elementIndex];
        if (baselineValue == null && currentValue == null)
        {
            return;
        }

        // A one-sided null is a mismatch without calling CompareTo. Otherwise the current value's
        // IComparable decides, which requires its type to implement it; baseline 5 and current 7
        // give a message showing 5 and 7.
        if (baselineValue == null && currentValue != null || baselineValue != null
                                                          && currentValue == null
                                                          || ((IComparable)currentValue).CompareTo(baselineValue) != 0)
        {
            var message = string.Format(Localizable.Messages.BaselineValuesP0AndCurrentValueP1DoNotMatch.Text, baselineValue, currentValue);
            current.Messages.Add(message, LogMessageType.Error);
        }
    }
}
