/*
 * Single parameterless call that saves publishing logs.
 */
namespace Selmerel.Transfer.Server;

public interface IPublishingLogManager
{
    void SavePublishingLogs();
}
