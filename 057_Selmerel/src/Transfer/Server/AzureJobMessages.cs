/*
 * Defines two queue message records, one for scheduled and one for continuous jobs, with the same
 * shape: a schedule id, a tenant name and an auth token from the primary constructor, plus a
 * settable User.
 */
using System;
using Selmerel.Core;
using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.Transfer.Server
{
    [Serializable]
    public sealed record ScheduledJobQueueMessage(
        long ScheduleId,
        string TenantName, string AuthToken) : IJobMessage
    {
        /// <summary>
        /// Redeclaring these positional parameters with setters makes TenantName and AuthToken
        /// writable after construction, while ScheduleId stays init-only.
        /// </summary>
        public string TenantName { get; set; } = TenantName;
        public string AuthToken { get; set; } = AuthToken;
        public User User { get; set; }
    }

    [Serializable]
    public sealed record ContinuousJobQueueMessage(
        long ScheduleId,
        string TenantName, string AuthToken) : IJobMessage
    {
        public string TenantName { get; set; } = TenantName;
        public string AuthToken { get; set; } = AuthToken;
        public User User { get; set; }
    }
}
