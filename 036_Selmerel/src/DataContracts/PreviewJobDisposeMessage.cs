/*
 * Message asking for a preview job to be disposed. The job id and hostname are handed to the
 * LongWrapper base, and the JobId property itself is excluded from both JSON serializers.
 */
using System;
using System.Text.Json.Serialization;
using Newtonsoft.Json;

using Selmerel.DataContracts.Server.Server_Entities;

namespace Selmerel.DataContracts;

[Serializable]
public record PreviewJobDisposeMessage(long JobId, string Hostname) : LongWrapper(JobId, Hostname)
{
    public PreviewJobDisposeMessage() : this(0L, "")
    {
    }

    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public long JobId { get; init; } = JobId;
}
