/*
 * Declares ServerEventManager, whose methods take server event data and actions, and
 * ServerEventAction, a holder with public EventData and Processor fields.
 */
namespace Selmerel.Transfer.Server
{
    public class ServerEventManager
    {
        public void Add(IServerEventData eventData, IServerAction action)
        {
        }

        public void Remove(IServerEventData ev)
        {
        }

        public void Remove(IServerAction ation)
        {
        }

        public void Close(IServerEventData ev)
        {
        }

        public void Close(IServerAction action)
        {
        }
    }

    public class ServerEventAction
    {
        public IServerEventData EventData;
        public IServerEventProcessor Processor;
    }
}
