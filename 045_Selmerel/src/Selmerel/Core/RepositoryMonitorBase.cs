
/*
 * Provides the shared polling loop for the monitor classes: MonitorAction asks the current server
 * up to five times, DelayTime apart, whether a record now exists or is gone, and raises Changed on
 * the controller the subclass chose once it does. A lock-guarded flag lets StopMonitoring end the
 * loop from another thread.
 */
namespace Selmerel.Core;

public class RepositoryMonitorBase
{
    private bool _isMonitoring;
    private readonly object _monitoringLock = new();
    
    protected const int DelayTime = 5000;
    protected IRepositoryMonitorController? TableMonitorController;
    /// <summary>
    /// Resolved on every access, so a change of current server between polls takes effect on the
    /// next check.
    /// </summary>
    protected ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;
    
    protected bool IsMonitoring
    {
        get
        {
            lock (_monitoringLock)
            {
                return _isMonitoring;
            }
        }
        set
        {
            lock (_monitoringLock)
            {
                _isMonitoring = value;
            }
        }
    }

    protected async Task MonitorAction(string nameOrPath, MonitorableItemTypes itemType, bool isDeletion = false)
    {
        // Each call resets the flag, so an earlier StopMonitoring does not carry over, while one
        // StopMonitoring ends every loop running on this instance.
        IsMonitoring = true;
        int count = 0;

        while (count < 5 && IsMonitoring)
        {
            if (IsActionCompletedAtServer(nameOrPath, itemType, isDeletion))
            {
                TableMonitorController?.Changed();
                break;
            }

            // A stop request is noticed only after the current delay ends.
            await Task.Delay(DelayTime);
            count++;
        }
    }

    private bool IsActionCompletedAtServer(string nameOrPath, MonitorableItemTypes itemType, bool isDeletion)
    {
        if (isDeletion)
        {
            return !Server.DoesRecordExistInRepository(nameOrPath, itemType);
        }

        return Server.DoesRecordExistInRepository(nameOrPath, itemType);
    }

    public void StopMonitoring()
    {
        IsMonitoring = false;
    }
}
