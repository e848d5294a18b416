/*
 * Server component for scheduled jobs: list, fetch by id, save and delete, each taking UserInfo
 * and returning a Response.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public interface IScheduledJobManager : IServerComponent
    {
        Response<ScheduledJobTransfer[]> GetScheduledJobs(UserInfo userInfo);

        Response<ScheduledJobTransfer> GetScheduledJob(long jobId, UserInfo userInfo);

        Response<ScheduledJobTransfer> SaveScheduledJob(ScheduledJobTransfer job, UserInfo userInfo);

        /// <summary>
        /// Deletion returns a ScheduledJobTransfer response, not a bare status.
        /// </summary>
        Response<ScheduledJobTransfer> DeleteScheduledJob(long id, UserInfo userInfo);
    }
}
