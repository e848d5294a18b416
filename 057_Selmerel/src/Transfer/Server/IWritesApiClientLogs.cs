/*
 * Contract with one parameterless Write method that returns nothing.
 */
namespace Selmerel.Transfer.Server;

public interface IWritesApiClientLogs
{
    void Write();
}
