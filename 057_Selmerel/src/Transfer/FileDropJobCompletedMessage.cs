/*
 * Pairs a job status and file drop with a host; the base gets the drop's JobId, or 0 when null.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Scheduler;
using Selmerel.DataContracts.Server.Server_Entities;

namespace Selmerel.Transfer;

public record FileDropJobCompletedMessage(
    JobStatus JobStatus, 
    PendingFileDrop FileDrop,
    string Hostname
) : LongWrapper(FileDrop?.JobId ?? 0, Hostname);
