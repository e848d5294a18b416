/*
 * Stands in for a database writer without writing anything. With a single port, records pass
 * through the base processor. With other port types, BuildOutput selects the action child and
 * wraps it as referenced child 0 of the outbound meta before completion is raised.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	internal class NullDbWriterProcessor : NullSetProcessor
	{
		private readonly DataflowItemDataWithLayout Dest;
		private readonly WritePortType DestPortType;

		public NullDbWriterProcessor(DataflowItemDataWithLayout dest, WritePortType portType)
			: base(dest.Name)
		{
			Dest = dest;
			DestPortType = portType;
		}

		private IDataObject BuildOutput(RecordObject mapped)
		{
			// The search starts at referenced child 0.
			var output = DbWriteProcessorBase.BuildOutput(mapped, Dest);
			if(output is null)
				return null;//skip a null record

			output.Meta = Dest.OutboundMeta.GetReferencedAt(0);
			var metaData = new CDataObject(Dest.OutboundMeta);
			metaData.SetReferenced(output, 0);

			return metaData;
		}

		public override void Process(IDataflowTask task)
		{
			// With a single port, records pass through unchanged.
			if(DestPortType == WritePortType.Single)
			{
				base.Process(task);
				return;
			}

			var output = BuildOutput(task.Mapped);
			if(output is null)
				return;//skip a null output
			RaiseTaskCompleted(output);
		}
	}
}
