using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

using System.Collections.Generic;

/// <summary>
/// The OneToManyProcessor splits each inbound record into its input groups and produces one output record
/// for every populated input group, optionally omitting records whose chosen element is null.
/// </summary>
internal class OneToManyProcessor : ExpressionListSetProcessor
{
    readonly DataflowItemDataNormalize Transformation;
    /// <summary>
    /// Stays -1 when no element is chosen, which turns omission off.
    /// </summary>
    private readonly int OmitIfNullElementIndex = -1;
    public OneToManyProcessor(DataflowRuntimeContext context, DataflowItemDataNormalize transformation)
        : base(context, transformation)
	{
        Context = context;
        Transformation = transformation;

		if (!string.IsNullOrWhiteSpace(transformation.OmitRecordIfNullElement))
            OmitIfNullElementIndex = Transformation.Layout.Meta.GetElementIndex(transformation.OmitRecordIfNullElement);
    }

    /// <summary>
    /// Processes a mapped record and raises a completed task for each output record created from it.
    /// </summary>
    /// <param name="task">The Task object which carries the opened input stream that is currently being processed.</param>
    public override void Process(IDataflowTask task)
    {
        var results = GetOutputRecords(Processor.Process(task.Mapped));
		foreach (var result in results)
		{
			RaiseTaskCompleted(result, false);
		}

    }

    private IEnumerable<IDataObject> GetOutputRecords(RecordObject obj)
    {
		var objects = new List<IDataObject>();

        // One output is possible per populated inbound group; empty group slots yield nothing.
        for (var i = 0; i < Transformation.InboundMeta.Referenced.Count; ++i)
        {
            if (obj.IsReferencedNull(i))
                continue;

            var source = (RecordObject)obj.GetReferenced(i);
            var outboundMeta = Transformation.OutboundMeta.Referenced[0];
            var firstRecord = Context.GetFromCacheOrCreate(outboundMeta);

            //loop through all elements and assign values of the source to the output.
            for (var j = 0; j < firstRecord.Meta.Elements.Count; ++j)
            {
                firstRecord.SetValue(j, source.GetValue(j));
            }

            //add log messages if there were any
            foreach (var message in source.Messages)
            {
                // Messages are cloned so that each output owns its own copies.
                var clone = (LogMessageInfo)message.Clone();
                firstRecord.Messages.Add(clone);
            }

            // The check runs after the copy because it reads the output's value at the layout
            // index.
            if (OmitIfNullElementIndex >= 0 && firstRecord.GetValue(OmitIfNullElementIndex) == null) continue;
            var result = Context.GetFromCacheOrCreate(Transformation.OutboundMeta);
            result.SetReferenced(firstRecord, 0);
            objects.Add(result);
        }

		return objects;
    }
}
