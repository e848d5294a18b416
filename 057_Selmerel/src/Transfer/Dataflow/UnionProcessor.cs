/*
 * Passes each input record of a union through to the single output by re-tagging it with the
 * output layout rather than copying its values.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	/// Union transformation is used to combine multiple input streams into one output stream
	/// </summary>
	/// <seealso cref="Selmerel.Transfer.Dataflow.DataflowItemDataUnion" />
	internal class UnionProcessor : AsyncSetProcessorBase
	{
		private readonly DataflowItemDataUnion Union;
		private ObjectPath OutputPath;

		public UnionProcessor(DataflowRuntimeContext context, DataflowItemDataUnion union)
			: base(union.Name)
		{
			Context = context;
			Union = union;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

            // Cached once here and assigned to every CDataObject passed through.
            OutputPath = new ObjectPath(Union.OutboundMeta, Union.OutboundMeta.GetReferencedAt(0).Name);
        }

        public override void Process(IDataflowTask task)
        {
            IDataObject data = GetOutputObject(task);

            if (data is { })
            {
                RaiseTaskCompleted(data);
            }
        }

        private IDataObject GetOutputObject(IDataflowTask task)
        {
            // A task whose mapped group is null yields null, and Process then raises no completion
            // for it.
            if (task.Mapped.IsReferencedNull(task.MapGroupIndex))
            {
                return null;
            }

            IDataObject referenced = task.Mapped.GetReferenced(task.MapGroupIndex);

            // The input object itself is re-tagged with the output's meta and attached at index 0
            // of the output record, so downstream steps see every input in the output layout.
            referenced.Meta = Union.OutboundMeta.Referenced[0];

            RecordObject outputRecord = Context.GetFromCacheOrCreate(Union.OutboundMeta);
            outputRecord.SetReferenced(referenced, 0);

            if (referenced is CDataObject cdo)
            {
                cdo.Path = OutputPath;
            }

            return outputRecord;
        }
    }
}
