/*
 * Preview job reply: LongWrapper holds the value and hostname, and this record adds the preview
 * queue name.
 */
using System;

using Selmerel.DataContracts.Server.Server_Entities;

namespace Selmerel.DataContracts;

[Serializable]
public record PreviewJobResponseMessage(string PreviewQueueName, long Value, string Hostname) : LongWrapper(Value, Hostname)
{
}
