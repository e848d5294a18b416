namespace Selmerel.DataTransfer;

/// <summary>
/// A client of one of the AI helper services (the features API, the Python server); callers get
/// it by name from AIEndpointServiceFactory and cast it to the service they asked for.
/// </summary>
public interface IEndpointService
{
}
