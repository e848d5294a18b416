/*
 * Feeds mapped records into a MatchEngine and emits matching results once all input has ended. In
 * Matching mode every record is sent as Only; in other modes map group 0 sends its first
 * referenced object as Master and any other group sends its second referenced object as Input.
 * EndOfInput finishes the engine only when input is complete, which in Lookup mode means two
 * preceding actions. Results are then wrapped in outbound records at the index given by the output
 * type. The engine is created in OnInitialize and disposed in OnClose.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Match;

namespace Selmerel.Transfer.Dataflow;

internal class MatchProcessor : AsyncSetProcessorBase
{
    private readonly DataflowItemDataMatch Match;
    /// <summary>
    /// Stays false in Lookup mode until both preceding actions have finished.
    /// </summary>
    private bool EndOfInputCompleted;

    private MatchEngine Engine;

    public MatchProcessor(DataflowItemDataMatch match, IFlowRuntimeContext context) : base(match.Name)
    {
        Match = match;
        Context = context;
    }

    protected override void OnInitialize()
    {
        var matchSettings = Match.Settings;

        // Input fields are set on the settings before the engine is created from them.
        matchSettings.InputFields = Match.GetInputFields();

        Engine = new MatchEngine(Match.DbInfo, matchSettings);

        // Engine errors are reported through this processor's own event.
        Engine.UnhandledException += (_, info) => RaiseUnhandledException(info);

        Engine.Initialize();

        base.OnInitialize();
    }

    public override void Process(IDataflowTask task)
    {
        try
        {
            // Matching mode has a single input, so every record goes to the engine as Only,
            // whatever its map group.
            if (Match.Settings.Mode == MatchMode.Matching)
            {
                var data = task.Mapped.GetReferenced(0);

                AddData(data, MatchRecordType.Only);
                return;
            }

            if (task.MapGroupIndex == 0)
            {
                var data = task.Mapped.GetReferenced(0);
                AddData(data, MatchRecordType.Master);
            }
            else
            {
                var data = task.Mapped.GetReferenced(1);
                AddData(data, MatchRecordType.Input);
            }
        }
        catch (CPException cpException)
        {
            // CPException is reported as an unhandled exception instead of propagating, so
            // processing carries on with the next task.
            RaiseUnhandledException(cpException);
        }
    }

    private void AddData(IDataObject obj, MatchRecordType table)
    {
        var matchInputRecord = new MatchInputRecord
        {
            RecordType = table,
            InputValues = obj.GetValues()
        };

        Engine.Process(matchInputRecord);
    }

    /// <summary>
    /// Deserializes a stored value array and loads it into a cached or new record of the given
    /// meta.
    /// </summary>
    private RecordObject BuildRecord(byte[] bytes, IMetaObject meta)
    {
        var data = ArraySerializer.Deserialize(bytes);

        var record = Context.GetFromCacheOrCreate(meta);

        record.SetValues(data);

        return record;
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        // Lookup needs two completed preceding actions, for example master and input; every other
        // mode treats the first call as complete.
        EndOfInputCompleted = Match.Settings.Mode != MatchMode.Lookup
            || completedPrecedingActions.Length == 2;

        base.EndOfInput(completedPrecedingActions, endOfInputComplete);

        if (EndOfInputCompleted)
        {
            try
            {
                Engine.EndOfInput();
                // The output index is looked up by the configured output type; that type must be a
                // key of OutputIndexHash.
                ReleaseResults(Match.OutputIndexHash[Match.Settings.OutputTypes]);
            }
            finally
            {
                // Completion is raised even when the engine or the release throws.
                RaiseCompleted();
            }
        }
    }

    private void ReleaseResults(int index)
    {
        // Only MatchingPairs releases records here; the other four listed types release none, and
        // any unlisted type throws ArgumentOutOfRangeException.
        switch (Match.Settings.OutputTypes)
        {
            case MatchOutputTypes.MatchingPairs:
                ReleaseMp(index);
                break;
            case MatchOutputTypes.GroupMatchingPairs:
            case MatchOutputTypes.MatchingGroups:
            case MatchOutputTypes.DedupedData:
            case MatchOutputTypes.DuplicateData:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void CheckMaxClusterSize()
    {
    }

    public void ReleaseMp(int index)
    {
        var mode = Match.Settings.Mode;
        // Lookup results live in referenced slot 2 of the outbound meta, other modes in slot 1;
        // the same slot is used below for the wrapper record.
        var meta = Match.OutboundMeta.GetReferencedAt(mode == MatchMode.Lookup ? 2 : 1);

        // Lookup mode reads lookup results, every other mode reads matching pairs.
        var results = Match.Settings.Mode == MatchMode.Lookup
            ? Engine.GetLookupResults()
            : Engine.GetMatchingPairs();
        foreach (var pair in results)
        {
            var mp = BuildMp(pair, meta.GetReferencedAt(0));

            var matchResultRecordObject = Context.GetFromCacheOrCreate(Match.OutboundMeta);
            var recordObject = Context.GetFromCacheOrCreate(Match.OutboundMeta.GetReferencedAt(mode == MatchMode.Lookup ? 2 : 1));

            // The pair goes into the wrapper at the output index, and the wrapper goes into the
            // result record at the mode's slot.
            recordObject.SetReferenced(mp, index);
            matchResultRecordObject.SetReferenced(recordObject, mode == MatchMode.Lookup ? 2 : 1);

            // Each pair is emitted as its own result record.
            RaiseTaskCompleted(matchResultRecordObject, false);
        }
    }

    private IDataObject BuildMp(MatchingPair pair, IMetaObject meta)
    {
        var mp = Context.GetFromCacheOrCreate(meta);

        // The two record IDs fill the first two positions, and the score is set by field name.
        mp.SetValue(0, pair.Record1ID);
        mp.SetValue(1, pair.Record2ID);
        mp.SetValue("Score", pair.Score);

        // Each side's bytes are rebuilt with the meta referenced at the matching position, 0 for
        // the first record and 1 for the second.
        var record1 = BuildRecord(pair.Record1, meta.GetReferencedAt(0));
        var record2 = BuildRecord(pair.Record2, meta.GetReferencedAt(1));

        mp.SetReferenced(record1, 0);
        mp.SetReferenced(record2, 1);

        return mp;
    }

    protected override void OnClose()
    {
        // The engine is null when OnInitialize never ran, so it is disposed only if it exists.
        Engine?.Dispose();

        base.OnClose();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            Close();
        }
        base.Dispose(disposing);
    }
}
