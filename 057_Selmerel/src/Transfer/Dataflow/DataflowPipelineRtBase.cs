/*
 * Base for real-time dataflow pipelines: the constructors bind the job's cancellation source and a
 * chain. OnInitialize fills a bounded token pool, RunTask counts finished tasks, and OnClose
 * closes every chain item.
 */
using System.Collections.Concurrent;
using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
	internal abstract class DataflowPipelineRtBase : DataflowPipelineBase
	{
		protected readonly RealTimeJobScheduleRest RealTimeJob = new RealTimeJobScheduleRest();
		protected readonly CancellationTokenSource Cancellation;

		protected BlockingCollection<int> ProcessTokens;
		private int RecordsProcessed;

		protected DataflowPipelineRtBase(DataflowMonitoringInfo info, Job job, long jobId)
		{
			Job = job;
			Cancellation = job.CancellationTokenSource;
			JobCancellationTokenSource = job.CancellationTokenSource;
			var chain = DataflowChain.BuildJobChain(info, job, jobId);
			Init(chain);
		}

		/// <summary>
		/// The chained constructor first builds and inits the job's own chain, then Init runs
		/// again, so the passed chain replaces it.
		/// </summary>
		protected DataflowPipelineRtBase(DataflowMonitoringInfo info, Job job, long jobId, DataflowChain chain) : this(info, job, jobId)
		{
			Init(chain);
		}

		protected DataflowPipelineRtBase()
		{
		}

		protected override void Init(DataflowChain chain)
		{
			Chain = chain;
			MonitoringInfo = chain.MonitoringInfo;
			// The cast throws InvalidCastException unless the chain's document is an
			// RDataflowDocument.
			Document = (RDataflowDocument)Chain.Document;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			var maxConcurrentProcesses = RealTimeJob?.MaxConcurrentProcesses ?? 1;
			// Capacity equals the token count, so the pool starts full; for example, 4 concurrent
			// processes gives four 0 tokens.
			ProcessTokens = new BlockingCollection<int>(maxConcurrentProcesses);
			for (var i = 0; i < maxConcurrentProcesses; ++i)
				ProcessTokens.Add(0);
		}

		protected override void InitializeItem(DataflowChainItemBase item)
		{
			item.UnhandledException += item_UnhandledException;
			// The exception handler is attached even when cancellation is requested, but the item
			// is then left uninitialized.
			if (!Cancel.IsCancellationRequested)
				item.Initialize(SharedResources, MonitoringInfo);
		}

		protected void RunTask(IFlowPipelineTask task)
		{
			TaskRunner.RunTask(task);
			// The count rises only after the task returns without throwing, and Interlocked keeps
			// it exact under concurrent callers.
			Interlocked.Increment(ref RecordsProcessed);
		}

		protected override void OnClose()
		{
			foreach (var item in Chain.AllItems)
				item.Close();
		}

		protected virtual void RaiseReturnRecord(IDataflowTask task, IDataObject obj) {}
	}
}
