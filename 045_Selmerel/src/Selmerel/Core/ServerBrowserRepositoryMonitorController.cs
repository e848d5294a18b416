/*
 * Separate singleton relay, used here by the user and role monitors, so server browser listeners
 * refresh independently of the repository controller's listeners; Changed raises OnChange when any
 * are subscribed.
 */
namespace Selmerel.Core;

public class ServerBrowserRepositoryMonitorController : IRepositoryMonitorController
{
    static readonly Lazy<ServerBrowserRepositoryMonitorController> Instance = new(() => new ServerBrowserRepositoryMonitorController());

    public event RepositoryOnChangeDelegate OnChange;

    ServerBrowserRepositoryMonitorController() { }
    
    public void Changed()
    {
        OnChange?.Invoke();
    }
    
    public static ServerBrowserRepositoryMonitorController GetInstance()
    {
        return Instance.Value;
    }
}
