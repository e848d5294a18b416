/*
 * Same shape as IWritesApiClientLogs: one parameterless Write method that returns nothing.
 */
namespace Selmerel.Transfer.Server;

public interface IWritesPublishingLogs
{
    void Write();
}
