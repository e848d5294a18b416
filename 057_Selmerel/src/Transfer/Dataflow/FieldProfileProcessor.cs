/*
 * Runs field profiling for a DataflowItemDataFieldProfile. Process feeds each incoming record into
 * one ObjectProfile. EndOfInput then computes each field's distribution and emits one output
 * record per field. Completion is raised only after all field records have been sent.
 */
using Selmerel.Core;
using Selmerel.Transfer.Log;

namespace Selmerel.Transfer.Dataflow;

internal class FieldProfileProcessor : AsyncSetProcessorBase, INotifiesCompletion
{
    private readonly ObjectProfile ObjectProfile;

    private readonly DataflowItemDataFieldProfile Profile;

    public FieldProfileProcessor(DataflowRuntimeContext context, DataflowItemDataFieldProfile profile) : base(profile.Name)
    {
        Context = context;
        Profile = profile;

        var stType = Profile.FieldLevelStatisticsType;
        // One ObjectProfile collects statistics across all records this processor sees.
        ObjectProfile = new ObjectProfile(stType, profile.MaxDistinctItemCount);
    }

    public override void Process(IDataflowTask task)
    {
        // Expects the mapped task's first referenced object to be the input record.
        var record = (RecordObject) task.Mapped.GetReferenced(0);
        record.Parent = null; // so as to not break the original record's value on detach
        // Sets the layout meta on the record so the profile reads fields by the step's layout.
        record.Meta = Profile.Layout.Meta;
        ObjectProfile.Update(record);
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        // The base handling runs first, and only then are the collected statistics emitted.
        base.EndOfInput(completedPrecedingActions, endOfInputComplete);

        foreach (FieldStats item in ObjectProfile.FieldProfileList)
        { 
            // Distributions are computed only once all input has been counted.
            item.CalculateDistribution();
            Release(item);
        }
        // Raised after the loop, so downstream sees every field record before completion.
        RaiseCompleted();
    }

    /// <summary>
    /// Wraps one FieldStats in a record shaped like the step's outbound meta: the converted
    /// statistics go into referenced slot 0, matching the single FieldStats meta in OutboundMeta.
    /// </summary>
    void Release(FieldStats stats)
    {
        // creates a CRecord for the field statistics
        var fieldStatsMeta = (NetMetaObject)Profile._OutboundMeta.GetReferencedAt(0);
        var fieldsRecord = (CDataObject)fieldStatsMeta.ToLorlavia(stats);

        var resultRecord = new CDataObject(Profile.OutboundMeta, null, null);
        resultRecord.SetReferenced(fieldsRecord, 0);

        RaiseTaskCompleted(resultRecord);
    }
}
