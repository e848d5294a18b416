/*
 * Exposes a parameterless OnChange event alongside a Changed method for repository changes.
 */
namespace Selmerel.Core;

public interface IRepositoryMonitorController
{
    event RepositoryOnChangeDelegate OnChange;
    
    void Changed();
}
