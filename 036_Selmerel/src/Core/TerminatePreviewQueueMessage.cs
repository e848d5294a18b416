/*
 * Serializable record pairing a long value with a hostname; the parameterless constructor supplies
 * zero and an empty string.
 */
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server.Server_Entities;

namespace Selmerel.Core;

[Serializable]
public record TerminatePreviewQueueMessage(long Value, string Hostname) : LongWrapper(Value, Hostname)
{
    public TerminatePreviewQueueMessage() : this(0, "")
    {
    }
}
