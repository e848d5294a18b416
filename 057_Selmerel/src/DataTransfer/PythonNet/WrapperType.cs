namespace Selmerel.DataTransfer.PythonNet;

/// <summary>
/// Which generated Python API wrappers are built: the deployments API or the functions API. The
/// name is also the folder of the wrapper under cp_apis/api.
/// </summary>
public enum WrapperType
{
    Deployments,
    Functions
}
