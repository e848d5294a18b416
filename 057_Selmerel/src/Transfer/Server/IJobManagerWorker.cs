/*
 * Exposes a worker's list of job task completion sources.
 */
using Selmerel.DataContracts.Rest_Api;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Server;

public interface IJobManagerWorker
{
    JobTaskCompletionSourceList TaskCompletionSourceList { get; }
}
