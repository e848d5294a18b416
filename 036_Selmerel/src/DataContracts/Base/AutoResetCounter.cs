namespace Selmerel.DataContracts.Base;

/// <summary>
/// A high-throughput counter based on <see cref="Interlocked"/> operations
/// that resets itself automatically at a fixed interval.
/// Thread-safe, lock-free, zero per-operation allocations.
/// </summary>
public sealed class AutoResetCounter : IDisposable, IAsyncDisposable
{
    private int _value;
    private readonly TimeSpan _period;
    private readonly CancellationTokenSource _cts = new();
    private readonly Task _loopTask;

    /// <summary>
    /// Gets the current value of the counter.
    /// </summary>
    public int Value => Volatile.Read(ref _value);

    /// <summary>
    /// Creates a new auto-resetting counter.
    /// </summary>
    /// <param name="period">
    /// Time interval after which the counter is reset to zero.  
    /// Must be &gt; <see cref="TimeSpan.Zero"/>.
    /// </param>
    public AutoResetCounter(TimeSpan period)
    {
        if (period <= TimeSpan.Zero)
            throw new ArgumentOutOfRangeException(nameof(period));

        _period   = period;
        _loopTask = RunAsync(_cts.Token);   // fire-and-forget background loop
    }

    /// <summary>
    /// Atomically adds one (+1) to the counter.
    /// </summary>
    public void Increment() => Interlocked.Increment(ref _value);

    public void Add(int delta) => Interlocked.Add(ref _value, delta);

    /// <summary>
    /// Immediately resets the counter to zero.
    /// The regular timer continues unaffected.
    /// </summary>
    public void Reset() => Interlocked.Exchange(ref _value, 0);

    // ------------------------------------------------------------------
    // background timer
    // ------------------------------------------------------------------
    private async Task RunAsync(CancellationToken ct)
    {
        using var timer = new PeriodicTimer(_period);
        try
        {
            while (await timer.WaitForNextTickAsync(ct).ConfigureAwait(false))
                Interlocked.Exchange(ref _value, 0);      // atomic reset
        }
        catch (OperationCanceledException) { /* expected on Dispose */ }
    }

    // ------------------------------------------------------------------
    // disposal
    // ------------------------------------------------------------------
    public void Dispose()
    {
        _cts.Cancel();
        try { _loopTask.GetAwaiter().GetResult(); }
        catch (OperationCanceledException) { /* ignore */ }
        _cts.Dispose();
        GC.SuppressFinalize(this);
    }

    public async ValueTask DisposeAsync()
    {
#if NETCOREAPP3_0_OR_GREATER
        await _cts.CancelAsync();
#else
        _cts.Cancel();
#endif
        try { await _loopTask.ConfigureAwait(false); }
        catch (OperationCanceledException) { /* ignore */ }
        _cts.Dispose();
        GC.SuppressFinalize(this);
    }
}
