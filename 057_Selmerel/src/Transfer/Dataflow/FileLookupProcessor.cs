/*
 * Reads a lookup data file into a static in-memory cache, then answers lookups from that cache.
 * The constructor forces load-at-start caching, so the whole file is read during OnInitialize.
 * OnInitialize must also run before any Process overload, because the inbound and outbound index
 * arrays are built there. Lookups come in three shapes: one record per input record, one output
 * per cached match for a task, or a plain value for a function-style call.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow;

internal class FileLookupProcessor : CachedLookupProcessorBase, IDetachedProcessor
{
    /// <summary>
    /// Creates a new instance of <see cref="FileLookupProcessor" />.
    /// </summary>
    /// <param name="context">The <see cref="DataflowRuntimeContext" /> to be used.</param>
    /// <param name="lookup">The <see cref="LookupTable" /> to be used.</param>
    public FileLookupProcessor(DataflowRuntimeContext context, DataflowItemDataFileLookupMap lookup) : base(context,lookup)
    {
        // Forcing a static, load-at-start cache is what makes the full file load in OnInitialize
        // correct.
        lookup.SetColumnsForDetachedMode();
        lookup.CacheType = LookupCacheType.Static;
        lookup.LoadType  = LookupCacheLoadType.LoadAtStart;
    }

    /// <summary>
    /// The as-cast yields null if Transformation is some other type.
    /// </summary>
    private DataflowItemDataFileLookupMap Lookup => Transformation as DataflowItemDataFileLookupMap;

    /// <summary>
    /// Emits one completed task per cached match for the task's key values. No match emits nothing.
    /// </summary>
    public void Process(IDataflowTask task)
    {
        foreach (RecordObject record in GetOutput(task))
            RaiseTaskCompleted(record, false);
    }
    
    /// <summary>
    /// Has no work to do, because every result is raised inside Process.
    /// </summary>
    public void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete) { }

    /// <summary>
    /// The args are key values in inbound-column order. The result is the first outbound value of
    /// the match, or null when nothing matches.
    /// </summary>
    public object Process(string name, object[] args)
    {
        var values = LookupCache.Retrieve(args);
        if (values == null)
            return null;

        return values[0];
    }

    /// <inheritdoc />
    protected override void OnInitialize()
    {
        base.OnInitialize();
        
        // Both index arrays must exist before the read loop, because AddToCache depends on them.
        SetInbountElementIndexes();
        SetOutbountElementIndexes();

        // Every failure, including a bad data record, goes to RaiseUnhandledException instead of
        // being rethrown, so OnInitialize returns normally.
        try
        {
            ((FileReaderOptions)Lookup.Layout.ReaderOptions).FilePathResolved = Lookup.FilePath;
            
            // The sheet is set only for Excel files, where the reader options are
            // ExcelReaderOptions.
            if (Lookup.LookupFileType == LookupFileType.Excel)
            {
                ((ExcelReaderOptions)Lookup.Layout.ReaderOptions).Sheet = Lookup.Sheet;
            }

            using (var reader = ReaderFactory.CreateReader(Lookup.Layout, Context))
            {
                reader.UnhandledException += (_, info) => RaiseUnhandledException(info);
                reader.Initialize();

                foreach (RecordObject record in (IEnumerable<RecordObject>)reader)
                {
                    // Loading stops at the first record with errors, and only its first message is
                    // reported.
                    if (record.HasErrors)
                    {
                        throw new TransferException(
                            string.Format(Localization.Localizable.Messages.LookupFileHasInvalidDataAtRecordP0_DataP1_ErrorP2.Text,
                                record.RecordIndex, record.GetRecordText(), record.Messages[0].Message), null);
                    }

                    AddToCache(record);
                }
            }
            
            // Not reached if any record failed, since the exception skips it.
            LookupCache.EndOfInitialInput();
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    private void SetInbountElementIndexes()
    {
        // The array length follows the comparer's key count. The loop fills it in inbound-column
        // order.
        InboundElementIndexes = new int[Lookup.Comparer.Count];

        for (int i = 0; i < Lookup.InboundColumns.Count; i++)
        {
            var field                = Lookup.InboundColumns[i];
            InboundElementIndexes[i] = field.ElementIndex;
        }
    }

    private void SetOutbountElementIndexes()
    {
        OutboundElementIndexes = new int[Lookup.OutboundColumns.Count];

        for (int i = 0; i < Lookup.OutboundColumns.Count; i++)
        {
            var field                 = Lookup.OutboundColumns[i];
            OutboundElementIndexes[i] = field.ElementIndex;
        }
    }

    /// <summary>
    /// With inbound indexes [0] and outbound [2, 3], a file record r becomes key {r[0]} and values
    /// {r[2], r[3]}.
    /// </summary>
    private void AddToCache(RecordObject obj)
    {
        object[] keys   = new object[Lookup.Comparer.Count];
        object[] values = new object[Lookup.OutboundColumns.Count];

        for (int i = 0; i < InboundElementIndexes.Length; i++)
        {
            var elementIndex = InboundElementIndexes[i];
            var key          = obj.GetValue(elementIndex);

            keys[i] = key;
        }

        for (int i = 0; i < OutboundElementIndexes.Length; i++)
        {
            var elementIndex = OutboundElementIndexes[i];
            var field        = obj.GetValue(elementIndex);

            values[i] = field;
        }

        LookupCache.AddInitial(keys, values);
    }

    /// <summary>
    /// Uses the same element indexes as AddToCache, so key columns sit at the same positions in
    /// incoming records and in file records.
    /// </summary>
    private object[] GetFieldValues(IDataObject instance)
    {
        object[] values = new object[Lookup.InboundColumns.Count];

        for (int i = 0; i < Lookup.InboundColumns.Count; i++)
        {
            var field = Lookup.InboundColumns[i];
            values[i] = instance.GetValue(field.ElementIndex);
        }

        return values;
    }

    /// <inheritdoc />
    public override object Process(RecordObject mapped)
    {
        var paramValues = GetFieldValues(mapped);
        var values      = LookupCache.Retrieve(paramValues);

        return BuildObject(paramValues, values);
    }

    private int[] InboundElementIndexes;
    private int[] OutboundElementIndexes;

    /// <summary>
    /// Starts from an outbound-meta record supplied by the context and copies the key values into
    /// their inbound positions. Outbound positions get the matched values in order.
    /// </summary>
    private RecordObject BuildObject(object[] paramValues, object[] values)
    {
        var cdo = Context.GetFromCacheOrCreate(Lookup.OutboundMeta);

        for (int i = 0; i < Lookup.InboundColumns.Count; i++)
        {
            var field = Lookup.InboundColumns[i];
            cdo.SetValue(field.ElementIndex, paramValues[i]);
        }

        // No match: HandleUnmappedValue produces one value, which is written into every outbound
        // column.
        if (values is null)
        {
            var value = HandleUnmappedValue(paramValues, cdo);
            
            for (int i = 0; i < OutboundElementIndexes.Length; i++)
            {
                cdo.SetValue(OutboundElementIndexes[i], value);
            }
        }

        else
        {
            for (int i = 0; i < OutboundElementIndexes.Length; i++)
            {
                cdo.SetValue(OutboundElementIndexes[i], values[i]);
            }
        }

        return cdo;
    }

    /// <summary>
    /// Lazy: the cache is queried only when the result is enumerated.
    /// </summary>
    private IEnumerable<RecordObject> GetOutput(IDataflowTask task)
    {
        var values  = GetFieldValues(task.Mapped);
        var records = LookupCache.RetrieveMultiple(values);

        foreach (var record in records)
        {
            var obj = BuildObject(values, record);

            yield return obj;
        }
    }
}
