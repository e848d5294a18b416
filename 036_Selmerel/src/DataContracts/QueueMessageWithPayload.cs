using System;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.DataContracts;

/// <summary>
/// Base for messages that carry a typed payload object along with its id and tenant.
/// </summary>
public abstract class QueueMessageWithPayload<T> : IQueueMessage, IHasHostname where T : class
{
    // The payload travels in the payload table (SetObject/GetObject): only its ObjectId goes on the bus.
    [System.Text.Json.Serialization.JsonIgnore]
    public T Object { get; set; }
    public string TenantName { get; set; }
    public long ObjectId { get; set; }
}
