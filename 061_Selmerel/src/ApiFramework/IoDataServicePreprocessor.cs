/*
 * Runs ODataServiceProcessor on a thread-pool task and returns a task that completes when the
 * context raises Completed. If processing throws, the continuation faults the returned task with
 * the thrown exceptions.
 */
using System.Threading.Tasks;
using Selmerel.ApiFramework.Services;

namespace Selmerel.ApiFramework;

public class IoDataServicePreprocessor : IoDataRequestPreprocessorBase
{
	public override Task<EndpointResult> Process(ODataServiceContext context)
	{
		var tcs = new TaskCompletionSource<EndpointResult>(TaskCreationOptions.RunContinuationsAsynchronously);
		context.TaskCompletionSource = tcs;
		context.Completed += ProcessingCompleted;
		// TrySetException does not throw if Completed has already set a result, for example when
		// ProcessQueryResult raised it in its finally block before the exception escaped.
		Task.Run(() => RunProcessor(context)).ContinueWith(t => tcs.TrySetException(t.Exception.InnerExceptions), TaskContinuationOptions.OnlyOnFaulted);
		return tcs.Task;
	}

	private void RunProcessor(ODataServiceContext context)
	{
		// The processor is disposed once Process returns, whether it returns normally or throws.
		using var processor = new ODataServiceProcessor();
		processor.Process(context);
	}

	private void ProcessingCompleted(object sender, ODataServiceCompletionArgs e)
	{
		var result = e.Result;
		e.Context.TaskCompletionSource.SetResult(result);
	}
}
