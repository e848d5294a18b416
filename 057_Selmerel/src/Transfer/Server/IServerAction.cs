/*
 * Named action that processes server event data together with a record object.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public interface IServerAction : INamed
{
    void ProcessEvent(IServerEventData eventData, RecordObject data);
}
