/*
 * Merges runs of consecutive inbound records that share a key into one outbound "survivor" record,
 * choosing each field's value by a per-field rule. Process collects records into CurrentItems
 * until the key changes, then BuildAndReleaseSurvivorRecord flushes the group, and EndOfInput
 * flushes the last one. For each field, GetMergeFieldInfo narrows the group's values by precedence
 * order and condition, optionally rewrites them with an expression, and GetSurvivedValue reduces
 * them to one value. Comparers, compiled expressions and precedence lists are built once in
 * OnInitialize before any record is processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer.Dataflow;

internal class Merge2Processor : AsyncSetProcessorBase
{
    private readonly DataflowItemDataMerge2 Merge;
    /// <summary>
    /// Keyed by field, and holding only fields with a non-blank Condition. A field's condition
    /// decides which group members may supply its value.
    /// </summary>
    private Dictionary<IMetaElement, ExpressionTransformation> Conditions;
    private Dictionary<IMetaElement, ExpressionTransformation> Expressions;
    /// <summary>
    /// KeyComparer decides group membership. VersionComparer, when present, orders members inside a
    /// group so that First and Last follow version order.
    /// </summary>
    private KeyComparer KeyComparer;
    private ValueComparer ValueComparer;
    private KeyComparer VersionComparer;

    /// <summary>
    /// The group being collected. Every access goes through _Locker, because Process and the flush
    /// can run from different calls.
    /// </summary>
    public readonly List<IDataObject> CurrentItems = new();

    private readonly object _Locker = new();

    /// <summary>
    /// Maps a field to the record positions parsed from its precedence setting. Positive entries
    /// count from 1 and negative entries count from the end of the group.
    /// </summary>
    private readonly Dictionary<IMetaElement, int[]> SurvivorPrecedenceOrder = new();

    public Merge2Processor(DataflowRuntimeContext context, DataflowItemDataMerge2 reconcile) : base(reconcile.Name)
    {
        Context = context;
        Merge = reconcile;
    }

    protected override void OnInitialize()
    {
        // Keeps setup to a single run, so comparers and compiled expressions are not rebuilt on a
        // later initialize call.
        if (EverInitialized)
        {
            return;
        }

        base.OnInitialize();

        ValueComparer = new ValueComparer(Merge.IsCaseSensitive);

        // Only the first comparer returned is used to detect key changes.
        KeyComparer = Merge.GetComparers()[0];

        var versionIndices = Merge.Layout.Fields.Cast<ReconcileField>().Where(item => item.IsRecordVersionField)
            .Select(item => item.Index).ToArray();

        // Every version field gets the same direction, taken from the one IsVersionOrderDescending
        // setting.
        var versionOrderDescending = new bool[versionIndices.Length];
        versionOrderDescending.SetAll(Merge.IsVersionOrderDescending);

        // Without version fields the comparer stays null, and groups keep their arrival order.
        VersionComparer = versionIndices.Length > 0
            ? KeyComparer.Create(versionIndices, Merge.IsCaseSensitive, versionOrderDescending)
            : null;

        Conditions = InitializeConditions();
        Expressions = InitializeExpressions();

        BuildSurvivorPrecedenceOrder();
    }

    private void BuildSurvivorPrecedenceOrder()
    {
        foreach (var field in Merge.Layout.Fields.Cast<ReconcileField>()
                     .Where(item => !string.IsNullOrWhiteSpace(item.MergeSurvivedValuePrecedence)))
        {
            if (!string.IsNullOrWhiteSpace(field.MergeSurvivedValuePrecedence))
            {
                var indexStrings = field.MergeSurvivedValuePrecedence.Split(',');

                if (indexStrings.Length != 0)
                {
                    // int.Parse throws on any entry that is not an integer, for example "1,a", and
                    // this fails initialization.
                    int[] result = indexStrings.Select(item => int.Parse(item.Trim())).ToArray();
                    SurvivorPrecedenceOrder[field] = result;
                }
            }
        }
    }

    private Dictionary<IMetaElement, ExpressionTransformation> InitializeExpressions()
    {
        var transformations = new Dictionary<IMetaElement, ExpressionTransformation>();
        var interpreter = Merge.CreateInterpreter(Context);

        var expressionFields = Merge.Layout.Fields.Cast<ReconcileField>()
            .Where(field => !string.IsNullOrWhiteSpace(field.Expression));

        foreach (var field in expressionFields)
        {
            // Each expression is compiled once against a design-time interpreter. It is later run
            // per record with a runtime interpreter.
            var transformation = new ExpressionTransformation(field.Name, field.Expression, Context);
            transformation.Initialize(interpreter);

            transformations[field] = transformation;
        }

        return transformations;
    }

    private Dictionary<IMetaElement, ExpressionTransformation> InitializeConditions()
    {
        bool IsExpression(ReconcileField field)
        {
            return !string.IsNullOrWhiteSpace(field.Condition);
        }

        var transformations = new Dictionary<IMetaElement, ExpressionTransformation>();
        var interpreter = Merge.CreateInterpreter(Context);

        var expressionFields = Merge.Layout.Fields.Cast<ReconcileField>().Where(IsExpression);

        foreach (var field in expressionFields)
        {
            var transformation = new ExpressionTransformation(field.Name, field.Condition, Context);
            transformation.Initialize(interpreter);

            transformations[field] = transformation;
        }

        return transformations;
    }

    public override void Process(IDataflowTask task)
    {
        lock (_Locker)
        {
            // The first record starts a new group.
            if (CurrentItems.Count == 0)
            {
                CurrentItems.Add(task.Mapped);
                return;
            }

            // The record is compared only with the group's first record. Equal keys are therefore
            // merged only when they arrive consecutively.
            if (KeyComparer.Compare(CurrentItems[0], task.Mapped) == 0)
            {
                CurrentItems.Add(task.Mapped);
                return;
            }

            // A key change flushes the finished group before the new record starts the next one.
            // The nested lock inside the flush is re-entrant, so this works.
            BuildAndReleaseSurvivorRecord();
            CurrentItems.Add(task.Mapped);
        }
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        // Flushes the final group, which no later key change would release.
        BuildAndReleaseSurvivorRecord();

        base.EndOfInput(completedPrecedingActions, endOfInputComplete);
    }

    private void BuildAndReleaseSurvivorRecord()
    {
        IDataObject[] currentItems;

        lock (_Locker)
        {
            if (CurrentItems.Count == 0)
            {
                return;
            }

            // The group is copied and cleared under the lock, so new records can start the next
            // group while this one is merged.
            currentItems = CurrentItems.ToArray();

            CurrentItems.Clear();
        }

        if (VersionComparer != null)
        {
            Array.Sort(currentItems, VersionComparer);
        }

        // A cached or new object of the outbound shape receives one survived value per field, set
        // by index.
        var recordObject = Context.GetFromCacheOrCreate(Merge.OutboundMeta);

        foreach (ReconcileField field in Merge.Layout.Fields)
        {
            var value = GetSurvivedValue(currentItems, field);
            recordObject.SetValue(field.Index, value);
        }

        RaiseTaskCompleted(recordObject);
    }

    private MergeFieldInfo GetMergeFieldInfo(IReadOnlyList<IDataObject> currentItems, ReconcileField field)
    {
        // 1: Get the values for the selected field...

        var values = currentItems.Select(item => item.GetValue(field.Index)).ToArray();

        // 2: Get the survived values index according to precedence order if defined...
        var info = GetPrecedenceOrderVales();

        // 3: Evaluate and apply conditions...
        EvaluateAndApplyConditions();

        // 4: Un pack survived values, if a sub expression is defined...
        UnPackExpressionValues();

        // 5: Return survived value index...
        info.ValueIndex = GetSurvivedValueIndex(info, field);
        return info;

        // Entries that fall outside the group or hold a null value are dropped. Example:
        // precedence "2,-1" over values [a, b, c] gives index 1 (b) and index 3 + (-1) = 2 (c).
        MergeFieldInfo GetPrecedenceOrderVales()
        {
            //If precedence order not defined, return all values...
            if (!SurvivorPrecedenceOrder.TryGetValue(field, out var precedence))
            {
                return new MergeFieldInfo(values, currentItems);
            }

            // If precedence order is defined, only select values and items by precedence order...
            List<object> precedenceValues = new List<object>();
            List<IDataObject> precedenceItems = new List<IDataObject>();

            foreach (var index in precedence)
            {
                // Zero maps to values.Length, which is out of range, so a zero entry is always
                // skipped.
                var i = index > 0 ? index - 1 : values.Length + index;

                if (i >= 0 && i < values.Length && values[i] != null)
                {
                    precedenceValues.Add(values[i]);
                    precedenceItems.Add(currentItems[i]);
                }
            }

            return new MergeFieldInfo(precedenceValues, precedenceItems);
        }

        void UnPackExpressionValues()
        {
            // 1: If an expression transformation is not defined for current field, return...
            var expression = Expressions.GetValueOrDefaultDictionary(field);
            if (expression == null)
            {
                return;
            }
                
            // 2: Expression is defined...
            for (var index = 0; index < info.Items.Count; index++)
            {
                var item = info.Items[index];

                var interpreter = Merge.CreateRuntimeInterpreter(Context, item);
                info.Values[index] = expression.Run(interpreter);
            }
        }

        void EvaluateAndApplyConditions()
        {
            // 1: If condition transformation is not defined for current field, return...
            if (!Conditions.TryGetValue(field, out var condition))
            {
                return;
            }
                
            // 2: Condition is defined...
            for (var index = info.Values.Count - 1; index >= 0; index--)
            {
                var item = info.Items[index];

                if (RunCondition(condition, item) == false)
                {
                    info.RemoveAt(index);
                }
            }
        }

        bool RunCondition(ExpressionTransformation expression, IDataObject item)
        {
            var interpreter = Merge.CreateRuntimeInterpreter(Context, item);
            // The result is cast to bool, so a condition must evaluate to a boolean for each
            // record.
            return (bool)expression.Run(interpreter);
        }
    }

    private int GetSurvivedValueIndex(MergeFieldInfo info, ReconcileField field)
    {
        if (info.Values.Count == 0)
        {
            return -1;
        }

        // An empty list yields -1. The aggregate types (CSV, Count, Sum) also fall to -1 here,
        // because GetSurvivedValue handles them without an index.
        var valueIndex = field.MergeSurvivedValueType switch
        {
            MergeSurvivedValueType.First => 0,
            MergeSurvivedValueType.Last => info.Values.Count - 1,
            MergeSurvivedValueType.Maximum => ValueComparer.GetMaxIndex(info.Values.ToArray()),
            MergeSurvivedValueType.Minimum => ValueComparer.GetMinIndex(info.Values.ToArray()),
            _ => -1
        };

        return valueIndex;
    }


    private object GetSurvivedValue(IReadOnlyList<IDataObject> currentItems, ReconcileField field)
    {
        // 1. Get a list of survived values for current field...
        var info = GetMergeFieldInfo(currentItems, field);

        // 2. Get the final survived value...
        switch (field.MergeSurvivedValueType)
        {
            case MergeSurvivedValueType.CommaSeparatedValues:
                return info.Values.ToDelimitedString();

            case MergeSurvivedValueType.Count:
                // Counts the values left after precedence and conditions. Without a precedence
                // order, nulls are included in the count.
                return info.Values.Count;

            case MergeSurvivedValueType.Sum:
                var sum = info.Values
                    .Where(item => item is not null)
                    .Select(item => Convert.ToDouble(item)).Sum(item => item);

                // Nulls are skipped and the rest are summed as doubles. Example: 2, null and 3
                // give 5.0, which is then converted to the field's data type.
                return Convert.ChangeType(sum, field.FieldDataType);
        }

        // A -1 index, from an empty list or an unhandled type, yields null.
        return info.ValueIndex < 0 ? null : info.Values[info.ValueIndex];
    }

    /// <summary>
    /// Values and Items are parallel lists, so index i of each belongs to the same record. RemoveAt
    /// keeps them aligned.
    /// </summary>
    private class MergeFieldInfo
    {
        public readonly List<IDataObject> Items;
        public readonly List<object> Values;

        public int ValueIndex;

        /// <summary>
        /// This overload copies its inputs into new lists, so later edits never touch the caller's
        /// array or the group.
        /// </summary>
        public MergeFieldInfo(IEnumerable<object> values, IEnumerable<IDataObject> items)
        {
            Values = values.ToList();
            Items = items.ToList();
        }

        public MergeFieldInfo(List<object> values, List<IDataObject> items)
        {
            Values = values;
            Items = items;
        }

        public void RemoveAt(int index)
        {
            Values.RemoveAt(index);
            Items.RemoveAt(index);
        }
    }
}
