/*
 * Pairs a fresh completion source for a CoreServiceResponse with a cancellation source supplied by
 * the caller, so either a response or a cancel can end the wait.
 */
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin;

public class AsyncRequest
{
    private readonly TaskCompletionSource<CoreServiceResponse> _tcs;
    private readonly CancellationTokenSource _cts;
    

    public TaskCompletionSource<CoreServiceResponse> TCS => _tcs;
    public CancellationTokenSource CTS => _cts;

    public AsyncRequest(CancellationTokenSource cts)
    {
        _tcs = new TaskCompletionSource<CoreServiceResponse>();
        _cts = cts;
    }
}
