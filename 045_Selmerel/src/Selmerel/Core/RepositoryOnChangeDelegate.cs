/*
 * Parameterless callback type, used by the OnChange event of IRepositoryMonitorController.
 */
namespace Selmerel.Core;

public delegate void RepositoryOnChangeDelegate();
