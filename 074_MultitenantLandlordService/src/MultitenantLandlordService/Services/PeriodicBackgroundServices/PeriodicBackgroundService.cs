using Microsoft.Extensions.Hosting;

namespace MultitenantLandlordService.Services.PeriodicBackgroundServices;

/// <summary>
/// Base class for background services that run on a fixed schedule.
/// Subclasses define the period and the per-tick work.
/// </summary>
public abstract class PeriodicBackgroundService : BackgroundService
{
    /// <summary>How often the work should run.</summary>
    protected abstract TimeSpan Period { get; }

    /// <summary>The work to execute on each tick.</summary>
    protected abstract Task TickAsync(CancellationToken ct);

    /// <summary>Whether to run once before waiting for the first tick.</summary>
    protected virtual bool RunImmediately => true;
    /// <summary>
    /// Optional wait before the first run; null or a non-positive value means no wait.
    /// </summary>
    protected virtual TimeSpan? InitialDelay => null;
    /// <summary>
    /// Optional random extra delay before each timed tick, up to this span; null or non-positive
    /// disables it.
    /// </summary>
    protected virtual TimeSpan? Jitter => null;

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        if (InitialDelay is { } d && d > TimeSpan.Zero)
        {
            await Task.Delay(d, stoppingToken);
        }

        if (RunImmediately)
        {
            await SafeTick(stoppingToken);
        }

        // The timer starts only after the initial and immediate runs finish, so the first timed
        // tick comes one period after those.
        using var timer = new PeriodicTimer(Period);
        while (await timer.WaitForNextTickAsync(stoppingToken))
        {
            if (Jitter is { } j && j > TimeSpan.Zero)
            {
                // Spreads ticks out; for a 2 second jitter the extra delay is 0 to 1999
                // milliseconds.
                await Task.Delay(Random.Shared.Next(0, (int)j.TotalMilliseconds), stoppingToken);
            }

            await SafeTick(stoppingToken);
        }
    }

    /// <summary>
    /// Cancellation ends the tick quietly, and any other failure goes to OnErrorAsync, so one bad
    /// tick never stops the loop.
    /// </summary>
    private async Task SafeTick(CancellationToken ct)
    {
        try
        {
            ct.ThrowIfCancellationRequested();
            await TickAsync(ct);
        }
        catch (OperationCanceledException)
        {
            // graceful shutdown - swallow so the loop exits cleanly
        }
        catch (Exception ex)
        {
            try { await OnErrorAsync(ex, ct); }
            catch { /* never let error hooks kill the loop */ }
        }
    }

    /// <summary>Override to log or react to per-tick failures.</summary>
    protected virtual Task OnErrorAsync(Exception ex, CancellationToken ct)
        => Task.CompletedTask;
}
