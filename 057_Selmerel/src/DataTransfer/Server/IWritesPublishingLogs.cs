/*
 * Contract with one parameterless Write method for writing publishing logs.
 */
namespace Selmerel.DataTransfer.Server;

public interface IWritesPublishingLogs
{
    void Write();
}
