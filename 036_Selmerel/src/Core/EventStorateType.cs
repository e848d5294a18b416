/*
 * Chooses where events are stored or sent for handling.
 */
using Selmerel.Core;

namespace Selmerel.Core;

    public enum EventStorateType
    {
        None,
        EventTable,
        MessageQueue,
        DirectToFlow,
        Client,
        InMemory
    }
