/*
 * Polls the version checker on a fixed interval in a background loop and shows the update prompt
 * whenever the server offers a newer client. StartMonitoring launches the loop, and StopMonitoring
 * cancels it through the shared token source.
 */
namespace Selmerel.DataTransfer.AutoUpdater
{
    public class VersionMonitorService
    {
        private readonly int _checkIntervalMinutes;
        private readonly VersionChecker _versionChecker;
        private readonly IUpdatePrompt _updatePrompt;
        private CancellationTokenSource _cancellationSource;
        /// <summary>
        /// StartMonitoring sets this so the first pass skips the check, which means the first check
        /// runs one full interval after starting.
        /// </summary>
        private bool _isFirstStart;

        public VersionMonitorService(UpdatePrompt updatePrompt, int checkIntervalMinutes = 15)
        {
            _checkIntervalMinutes = checkIntervalMinutes;
            _versionChecker = new VersionChecker();
            _updatePrompt = updatePrompt;
        }

        public void StartMonitoring()
        {
            _isFirstStart = true;
            _cancellationSource = new CancellationTokenSource();
            // The returned task is not awaited, so this call returns as soon as the loop reaches
            // its first delay.
            MonitorVersionsAsync(_cancellationSource.Token);
        }

        public void StopMonitoring()
        {
            _cancellationSource?.Cancel();
            _cancellationSource = null;
        }

        private async Task MonitorVersionsAsync(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                // An exception thrown during a pass makes the loop wait one minute, instead of the
                // full interval, before the next pass.
                try
                {
                    if (!_isFirstStart)
                    {
                        var isNewVersionAvailable = _versionChecker.CheckServerVersion();

                        if (isNewVersionAvailable)
                        {
                            _updatePrompt.ShowUpdateDialogAsync();
                        }
                    }

                    _isFirstStart = false;
                    // Cancelling the token cuts this delay short and stops the loop.
                    await Task.Delay(TimeSpan.FromMinutes(_checkIntervalMinutes), cancellationToken);
                }
                catch (Exception)
                {
                    // fail gracefully
                    await Task.Delay(TimeSpan.FromMinutes(1), cancellationToken);
                }
            }
        }
    }
}
