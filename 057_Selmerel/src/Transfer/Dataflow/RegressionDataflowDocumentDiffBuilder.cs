/*
 * Compares a dataflow document's baseline run with its current run at action level. Compare checks
 * directories and errors through the base class, then pairs the .prof files of the two run
 * directories by action name. It marks actions added to or removed from the current run, and
 * compares stored profile statistics for actions with data profiling enabled. Differences go to
 * each action's own trace file and are raised as flags on the action result, which then lift the
 * document result. Regression-enabled columns are gathered from the action's layout tree and limit
 * which field statistics are compared.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Log;

namespace Selmerel.Transfer.Dataflow;

public class RegressionDataflowDocumentDiffBuilder : RegressionDocumentDiffBuilder
{
    /// <summary>
    /// Holds the action definitions that are looked up by name. They decide whether an action takes
    /// part in regression and which of its columns do.
    /// </summary>
    private readonly DataflowDocument Document;

    public RegressionDataflowDocumentDiffBuilder(IServerComponentHost host, string documentPath, RegressionProperties properties, DataflowDocument document) : base(host, documentPath, properties)
    {
        Document = document;
    }

    protected override void Compare(DataflowRegressionResults results)
    {
        CompareDirectories(results);
        // When either run produced no result, nothing is compared beyond the directory check.
        if (results.ResultType is DataflowRegressionResultTypes.BaselineResultNotGenerated or DataflowRegressionResultTypes.CurrentResultNotGenerated)
        {
            return;
        }

        CompareErrors(results);
        // Action comparison runs only when the base class reports no error from the steps above.
        if (!HasError)
        {
            CompareActions(results);
        }
    }

    /// <summary>
    /// Current actions are handled first and baseline-only actions afterwards, so each distinct
    /// action name gets exactly one result entry. Each trace writer opened by GetAction is closed
    /// once that action has been handled.
    /// </summary>
    private void CompareActions(DataflowRegressionResults results)
    {
        var currentActions = GetCurrentActionFiles();
        var baselineActions = GetBaselineActionFiles();

        if (currentActions.Count != baselineActions.Count)
        {
            results.AddFormat("Baseline action count {0} does not match current action count {1}.", baselineActions.Count, currentActions.Count);
        }

        foreach (var currentAction in currentActions.Keys)
        {
            var actionResult = GetAction(currentAction);
            results.Actions.Add(actionResult);
            if (!baselineActions.ContainsKey(currentAction))
            {
                actionResult.ResultType = DataflowActionRegressionResultType.AddedToCurrent;
                results.ResultType = DataflowRegressionResultTypes.ActionStructureDifferent;
            }
            else
            {
                actionResult.BaselineProfilePath = baselineActions[currentAction];
                actionResult.CurrentProfilePath = currentActions[currentAction];

                var regressionEnabledColumns = new Dictionary<string, bool>();
                // IsRegressionEnabled fills the column map. An action that fails the check keeps
                // the Identical result that GetAction gave it.
                if (IsRegressionEnabled(currentAction, regressionEnabledColumns))
                {
                    CompareAction(results, actionResult, regressionEnabledColumns);
                }
            }
            actionResult.Trace.TraceWriter.Close();
        }

        foreach (var currentAction in baselineActions.Keys)
        {
            if (!currentActions.ContainsKey(currentAction))
            {
                var actionResult = GetAction(currentAction);
                results.Actions.Add(actionResult);
                actionResult.ResultType = DataflowActionRegressionResultType.RemovedFromCurrent;
                // An Identical result is replaced outright. Any other result keeps its existing
                // flags and gains ActionStructureDifferent.
                if (results.ResultType == DataflowRegressionResultTypes.Identical)
                {
                    results.ResultType = DataflowRegressionResultTypes.ActionStructureDifferent;
                }
                else
                {
                    results.ResultType |= DataflowRegressionResultTypes.ActionStructureDifferent;
                }
                actionResult.Trace.TraceWriter.Close();
            }
        }
    }

    /// <summary>
    /// Each result starts as Identical, with an initialized detailed trace writer on the action's
    /// trace file. The caller owns that writer and closes it after the comparison.
    /// </summary>
    private DataflowActionRegressionResults GetAction(string actionName)
    {
        var result = new DataflowActionRegressionResults(Host);
        result.ResultType = DataflowActionRegressionResultType.Identical;
        var tracefileName = Properties.GetActionTraceFilePath(FilePath, actionName, RegressionType.Current);
        result.Trace.TraceWriter = new TraceWriterFile(actionName, tracefileName, FileTraceLevel.Detailed);
        result.Trace.TraceWriter.Initialize();
        result.TraceFilePath = tracefileName;
        result.Name = actionName;
        return result;
    }

    private void CompareAction(DataflowRegressionResults results, DataflowActionRegressionResults action, Dictionary<string, bool> regressionEnabledColumns)
    {
        var baselineProfile = GetProfile(action.BaselineProfilePath);
        var currentProfile = GetProfile(action.CurrentProfilePath);
        // A profile is null when its log was written without field statistics. Then nothing is
        // compared, but the flag checks below still run.
        if (baselineProfile != null && currentProfile != null)
        {
            CompareProfiles(action, baselineProfile, currentProfile, regressionEnabledColumns);
        }

        // Both checks assign rather than combine. DataDifferent is checked before
        // StructureDifferent, so an action with both flags leaves the document marked
        // ActionStructureDifferent.
        if (action.ResultType.HasFlag(DataflowActionRegressionResultType.DataDifferent))
        {
            results.ResultType = DataflowRegressionResultTypes.DataDifferent;
        }

        if (action.ResultType.HasFlag(DataflowActionRegressionResultType.StructureDifferent))
        {
            results.ResultType = DataflowRegressionResultTypes.ActionStructureDifferent;
        }
    }

    private void CompareProfiles(DataflowActionRegressionResults action, DisplayProfile baseline, DisplayProfile current, Dictionary<string, bool> regressionEnabledColumns)
    {
        // These counters go through CompareValues, so a difference in any of them, such as 100
        // input records against 98, flags the action StructureDifferent.
        CompareValues(action, baseline.TotalRecords, current.TotalRecords, Localizable.Strings.InputRecords);
        CompareValues(action, baseline.InsertedCount, current.InsertedCount, Localizable.Strings.RecordsInserted);
        CompareValues(action, baseline.UpdatedCount, current.UpdatedCount, Localizable.Strings.RecordsUpdated);
        CompareValues(action, baseline.DeletedCount, current.DeletedCount, Localizable.Strings.RecordsDeleted);
        CompareValues(action, baseline.SkippedCount, current.SkippedCount, Localizable.Strings.RecordsSkipped);
        CompareValues(action, baseline.SkippedDbRecordIdenticalCount, current.SkippedDbRecordIdenticalCount, Localizable.Strings.RecordsSkippedBeauseIdentical);

        CompareMetadata(action, baseline, current, regressionEnabledColumns);
    }

    /// <summary>
    /// Recurses through nested member profiles, pairing them by index. When member or element
    /// counts differ, the pairing would not line up. In that case the action is flagged
    /// StructureDifferent and neither elements nor members at this level are compared.
    /// </summary>
    private void CompareMetadata(DataflowActionRegressionResults action, DisplayProfile baseline, DisplayProfile current, Dictionary<string, bool> regressionEnabledColumns)
    {
        CompareValues(action, baseline.Members.Count, current.Members.Count, Localizable.Strings.ObjectMemberCount);
        CompareValues(action, baseline.Elements.Count, current.Elements.Count, Localizable.Strings.ElementCount);


        if (baseline.Members.Count != current.Members.Count || baseline.Elements.Count != current.Elements.Count)
        {
            action.ResultType |= DataflowActionRegressionResultType.StructureDifferent;
            return;
        }

        CompareElements(action, baseline, current, regressionEnabledColumns);

        for (int i = 0; i < current.Members.Count; ++i)
        {
            CompareMetadata(action, baseline.Members[i], current.Members[i], regressionEnabledColumns);
        }
    }

    private void CompareElements(DataflowActionRegressionResults action, DisplayProfile baseline, DisplayProfile current, Dictionary<string, bool> regressionEnabledColumns)
    {
        for (int i = 0; i < current.Elements.Count; ++i)
        {
            CompareElement(action, baseline.Elements[i], current.Elements[i], regressionEnabledColumns);
        }
    }

    private void CompareElement(DataflowActionRegressionResults action, FieldStats baseline, FieldStats current, Dictionary<string, bool> regressionEnabledColumns)
    {
        // Only fields present in the column map with the value true are compared; a field missing
        // from the map or set to false is skipped. The map is looked up by FieldName, while the
        // trace messages use Name.
        if (!regressionEnabledColumns.TryGetValue(current.FieldName, out bool isFieldRegressionEnabled) || !isFieldRegressionEnabled)
        {
            return;
        }

        // A name difference is structural. The statistics below go through CompareFieldValues and
        // count as data differences.
        CompareValues(action, baseline.Name, current.Name, Localizable.Strings.ElementName);
        CompareFieldValues(action, baseline.TotalItems, current.TotalItems, current.Name, Localizable.Strings.TotalItems);

        if (baseline.TotalItems != current.TotalItems)
        {
            return; // We can't compare these field statistics when the number of items do not match.
        }

        CompareFieldValues(action, baseline.Sum, current.Sum, current.Name, Localizable.Strings.Sum);
        CompareFieldValues(action, baseline.BlankCount, current.BlankCount, current.Name, Localizable.Strings.BlankCount);
        CompareFieldValues(action, baseline.NullValueCount, current.NullValueCount, current.Name, Localizable.Strings.NullValueCount);
        CompareFieldValues(action, baseline.NonNullValueTotalItemCount, current.NonNullValueTotalItemCount, current.Name,
            Localizable.Strings.NonNullValues);
        CompareFieldValues(action, baseline.MinValueObject, current.MinValueObject, current.Name, Localizable.Strings.MinValue);
        CompareFieldValues(action, baseline.MaxValueObject, current.MaxValueObject, current.Name, Localizable.Strings.MaxValue);
        CompareFieldValues(action, baseline.MinLength, current.MinLength, current.Name, Localizable.Strings.MinLength);
        CompareFieldValues(action, baseline.MaxLength, current.MaxLength, current.Name, Localizable.Strings.MaxLength);
        CompareFieldValues(action, baseline.ErrorCount, current.ErrorCount, current.Name, Localizable.Strings.ErrorCount);
        CompareFieldValues(action, baseline.WarningCount, current.WarningCount, current.Name, Localizable.Strings.WarningCount);
        CompareFieldValues(action, baseline.FieldTypeName, current.FieldTypeName, current.Name, Localizable.Strings.FieldType);
    }

    /// <summary>
    /// Two nulls are equal. A value present on one side only is traced without changing the result
    /// type. Otherwise the baseline's IComparable decides: Sum 10 against 12 sets DataDifferent and
    /// traces a line naming the field, the statistic and both values.
    /// </summary>
    private void CompareFieldValues(DataflowActionRegressionResults action, object baseline, object current, string fieldName, string description)
    {
        if (baseline == null && current == null) return;

        if (baseline == null && current != null || baseline != null && current == null)
        {
            action.Trace.Add($"Field {fieldName} : {description} values are different between Baseline ({baseline}) and Current ({current}).", TraceSeverity.Error, TraceEvent.InvalidOperation);
            return;
        }

        if (baseline == null || current == null || ((IComparable)baseline).CompareTo(current) != 0)
        {
            action.ResultType = DataflowActionRegressionResultType.DataDifferent;
            action.Trace.Add($"Field {fieldName} : {description} values are different between Baseline ({baseline}) and Current ({current}).", TraceSeverity.Error, TraceEvent.InvalidOperation);
        }
    }

    private void CompareValues(DataflowActionRegressionResults action, object baseline, object current, string description)
    {
        // A null on either side ends the check, so only non-null pairs are compared. A non-zero
        // CompareTo of baseline against current adds StructureDifferent to the flags already set.
        if (baseline == null || current == null) return;

        if (baseline == null && current != null || baseline != null && current == null)
        {
            action.Trace.Add($"{description} values are different between Baseline ({baseline}) and Current ({current}).", TraceSeverity.Error, TraceEvent.InvalidOperation);
            return;
        }

        if (baseline == null || current == null || ((IComparable)baseline).CompareTo(current) != 0)
        {
            action.ResultType |= DataflowActionRegressionResultType.StructureDifferent;
            action.Trace.Add($"{description} values are different between Baseline ({baseline}) and Current ({current}).", TraceSeverity.Error, TraceEvent.InvalidOperation);
        }
    }

    private DisplayProfile GetProfile(string filePath)
    {
        using var reader = new TransferLogReader(filePath);

        // A profile written with NoStatistics has nothing to compare and yields null.
        if (reader.Profile.FieldLevelStatisticsType == FieldLevelStatisticsType.NoStatistics)
        {
            return null;
        }

        return reader.Profile.DisplayDestination;
    }

    private Dictionary<string, string> GetBaselineActionFiles()
    {
        return GetActionFiles(Properties.GetBaselineDirectory(FilePath));
    }

    private Dictionary<string, string> GetActionFiles(string directory)
    {
        var actions = new Dictionary<string, string>();
        // A blank or absent directory gives an empty map, so every action of the other run counts
        // as added or removed.
        if (string.IsNullOrWhiteSpace(directory) || !Directory.Exists(directory)) return actions;
        // Only .prof files directly in the directory are read, each keyed by the action name
        // derived from its path. Two files mapping to the same name make Dictionary.Add throw
        // ArgumentException.
        var files = Selmerel.Core.FilePath.GetFiles(directory, "*.prof", SearchOption.TopDirectoryOnly);
        foreach (var file in files)
        {
            var actionName = Properties.GetActionNameFromFilePath(file);
            actions.Add(actionName, file);
        }
        return actions;
    }

    private Dictionary<string, string> GetCurrentActionFiles()
    {
        return GetActionFiles(Properties.GetCurrentDirectory(FilePath));
    }

    private bool IsRegressionEnabled(string actionName, Dictionary<string, bool> regressionEnabledColumns)
    {
        // First throws InvalidOperationException when no document action has this name. Only
        // destination items with data profiling enabled take part. Their columns reach the caller
        // because the same dictionary instance is filled in place.
        var action = Document.Actions.Where(actionItem => actionItem.Name == actionName).First();
        if (action.ItemData is DataflowItemDataDestination { IsDataProfilingEnabled: true } )
        {
            regressionEnabledColumns = GetRegressionEnabledColumnsFromAction(action, regressionEnabledColumns);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the given map unchanged when the action is null, its item data has no layout, or
    /// that layout is null.
    /// </summary>
    private Dictionary<string, bool> GetRegressionEnabledColumnsFromAction(FlowDocumentItemAction action, Dictionary<string, bool> regressionEnabledColumns)
    {
        if (action?.ItemData is not IHasLayout itemHasLayout)
        {
            return regressionEnabledColumns;
        }

        var rootLayout = itemHasLayout.Layout;
        if (rootLayout == null)
        {
            return regressionEnabledColumns;
        }

        AddRegressionEnabledColumns(rootLayout, regressionEnabledColumns);
        return regressionEnabledColumns;
    }

    /// <summary>
    /// Walks fields, then child layouts, then referenced layouts, depth first. Null fields and
    /// blank names are skipped. The first occurrence of a name wins: with Id disabled in the root
    /// layout and enabled in a child, the map keeps false.
    /// </summary>
    private static void AddRegressionEnabledColumns(BaseLayout layout, Dictionary<string, bool> regressionEnabledColumns)
    {
        if (layout == null || regressionEnabledColumns == null)
        {
            return;
        }

        var fields = layout.Fields;
        if (fields != null && fields.Count > 0)
        {
            foreach (var field in fields)
            {
                if (field != null && !string.IsNullOrWhiteSpace(field.Name) && !regressionEnabledColumns.ContainsKey(field.Name))
                {
                    regressionEnabledColumns.Add(field.Name, field.IsRegressionEnabled);
                }
            }
        }

        var children = layout.Children;
        if (children != null && children.Count > 0)
        {
            foreach (BaseLayout child in children)
            {
                AddRegressionEnabledColumns(child, regressionEnabledColumns);
            }
        }

        var referenced = layout.Referenced;
        if (referenced != null && referenced.Count > 0)
        {
            foreach (BaseLayout child in referenced)
            {
                AddRegressionEnabledColumns(child, regressionEnabledColumns);
            }
        }
    }
}
