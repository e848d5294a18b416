/*
 * Single process-wide relay that monitors call after a repository change; Changed raises OnChange
 * for every subscriber, and the private constructor forces use of GetInstance.
 */
namespace Selmerel.Core;

public class RepositoryMonitorController : IRepositoryMonitorController
{
    /// <summary>
    /// Lazy creates the instance once, on the first GetInstance call, and is thread-safe by
    /// default.
    /// </summary>
    static readonly Lazy<RepositoryMonitorController> Instance = new(() => new RepositoryMonitorController());

    public event RepositoryOnChangeDelegate OnChange;

    RepositoryMonitorController() { }
    
    public void Changed()
    {
        OnChange?.Invoke();
    }
    
    public static RepositoryMonitorController GetInstance()
    {
        return Instance.Value;
    }
}
