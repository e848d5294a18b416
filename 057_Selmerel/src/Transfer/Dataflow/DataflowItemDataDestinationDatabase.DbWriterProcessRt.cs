/*
 * Wraps a DbWriteProcessor that is created on the first record, and forwards tasks, completions,
 * unhandled errors, close, terminate and dispose to it. Reset drops the inner processor, so the
 * next record builds a fresh one.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	public class DbWriterProcessRt : AsyncSetProcessorBase
	{
		private DbWriteProcessor DbProcess;
		private readonly DataflowItemDataDestinationDatabase Destination;

		public DbWriterProcessRt(DataflowRuntimeContext context, DataflowItemDataDestinationDatabase dest)
			: base(dest.Name)
		{
			Context = context;
			Destination = dest;
		}

		protected override void OnReset()
		{
			DbProcess?.Reset();
			DbProcess = null;
		}

		public override void Process(IDataflowTask task)
		{
			if(DbProcess == null)
			{
				InitalizeProcessor();
			}
			DbProcess?.Process(task);
		}

		private void InitalizeProcessor()
		{
			// The inner processor's events are wired before Initialize creates its writer.
			DbProcess = new DbWriteProcessor((DataflowRuntimeContext)Context, Destination);
			DbProcess.UnhandledException += (_, info) => RaiseUnhandledException(info);
			DbProcess.TaskCompleted += new EventHandler<ProcessorEventArgs>(DbProcess_TaskCompleted);
			DbProcess.Initialize();

		}

		private void DbProcess_TaskCompleted(object sender, ProcessorEventArgs e)
		{
			RaiseTaskCompleted(e);
		}

		public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
		{
			// Only the final end of input is passed on; the inner processor is disposed right
			// after it.
			if(endOfInputComplete)
			{
				DbProcess?.EndOfInput(completedPrecedingActions, endOfInputComplete);
				DbProcess?.Dispose();
			}
		}

		protected override void OnClose()
		{
			DbProcess?.Close();
		}

		protected override void OnTerminate()
		{
			DbProcess?.Terminate();
		}

		protected override void Dispose(bool disposing)
		{
			DbProcess?.Dispose();
		}
	}
}
