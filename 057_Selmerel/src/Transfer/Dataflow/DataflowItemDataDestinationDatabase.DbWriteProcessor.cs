/*
 * Feeds mapped records to a database writer and raises completion for each record the writer
 * finishes. With a single port, the mapped record is written as it is. With other port types,
 * BuildOutput picks the referenced child from ReferencedNodeIndex on and sets its action from its
 * port. CreateWriter runs on initialize, uses the shared connection when one exists and wires the
 * writer's events. ProcessCompletion wraps each finished record in the outbound shape for
 * one-port-per-action destinations.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
	internal class DbWriteProcessor : DbWriteProcessorBase, IAsyncSetProcessor
		, INotifiesCompletion
	{
		/// <summary>
		/// This is the first referenced child that BuildOutput considers as the record to write: 0
		/// here, raised by subclasses.
		/// </summary>
		protected int ReferencedNodeIndex;
		
		public DbWriteProcessor(DataflowRuntimeContext context, DataflowItemDataDestinationDatabase dest)
			: base(context, dest)
		{
			ReferencedNodeIndex = 0;
		}

		public virtual void Process(IDataflowTask task)
		{
			RecordObject mapped = null;
			if(task.Mapped.HasErrors || task.Mapped.ErrorCount > 0)
			{
				Writer.IncrementErrorCount();
				if(Dest.DoNotProcessRecordsWithErrors)
				{
					// Rejected records skip the writer but still raise completion, as written records
					// do; a null output is dropped, as below.
					mapped = Dest.PortType == WritePortType.Single ? task.Mapped : BuildOutput(task.Mapped, Dest, ReferencedNodeIndex);
					if(mapped != null)
						ProcessCompletion(mapped);
					return;
				}
			}
			// The record carries its task on Tag into the writer.
			task.Mapped.Tag = task;
			if(Dest.PortType == WritePortType.Single)
			{
				Writer.Process(task.Mapped);
				return;
			}
			RecordObject output = BuildOutput(task.Mapped, Dest, ReferencedNodeIndex);
			if(output is null)
				return;//skip a null output
			output.Tag = task;
			Writer.Process(output);
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			CreateWriter();
		}

		protected void CreateWriter()
		{
			SharedConnection conn = Dest.GetSharedConnection(Context);
			var layout = Dest.DbLayout;
			var mappedPorts = GetMappedElements();

			if(conn == null)
			{
				Writer = new DbWriterTaggedAction(layout, mappedPorts, Context)
				{ Context = Context };
			}
			else
			{
				Writer = new DbWriterTaggedAction(layout, mappedPorts, Context, conn)
				{ Context = Context };
			}

			Writer.UnhandledException += (_, info) => RaiseUnhandledException(info);
			Writer.TaskCompleted += Writer_WriteCompleted;

			Writer.Initialize();
		}

		
		private void Writer_WriteCompleted(object sender, ProcessorEventArgs e)
		{
			var record = (RecordObject)e.Value;
			// One failed record marks the whole writer as having errors.
			if(record.HasErrors) Writer.HasErrors = true;
			ProcessCompletion(record);
		}

		private void ProcessCompletion(RecordObject record)
		{
			if(Dest.PortType == WritePortType.OneForEachAction)
			{
				// The record is re-typed to the first outbound child meta and becomes referenced
				// child 0 of a new outbound record, which takes on its error and warning flags.
				record.Meta = Dest.OutboundMeta.GetReferencedAt(0);
				RecordObject co = new(Dest.OutboundMeta, Context);
				co.SetReferenced(record, 0);
				co.DescendentsHaveErrors = record.HasErrors;
				co.DescendentsHaveWarnings = record.HasWarnings;
				RaiseTaskCompleted(co, false);
				return;
			}

			RaiseTaskCompleted(record, false);
		}
	}
}
