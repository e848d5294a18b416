/*
 * Stands in for the scheduled job manager when that component is not running. Every operation,
 * whether save, delete, list or fetch, does no work, ignores its arguments and returns an Error
 * response whose ErrorInfo comes from GetNotStartedErrorInfo on the NullServerComponent base. The
 * single-job methods share one builder, and the list method builds its own response because its
 * result type is an array.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// The Null Pattern for ScheduledJobManager
    /// </summary>
    internal class NullScheduledJobManager : NullServerComponent, IScheduledJobManager
    {
        /// <summary>
        /// errorInfo defaults to null and is handed to the base unchanged.
        /// </summary>
        public NullScheduledJobManager(IServerComponentHost host, ErrorInfo errorInfo = null) : base(host, errorInfo) { }       

        protected override ServerComponentTypes ComponentType => ServerComponentTypes.ScheduledJobManager;
        
        public Response<ScheduledJobTransfer> SaveScheduledJob(ScheduledJobTransfer job, UserInfo userInfo)
        {
            return BuildResponseCommand();
        }

        public Response<ScheduledJobTransfer> DeleteScheduledJob(long id, UserInfo userInfo)
        {
            return BuildResponseCommand();
        }

        public Response<ScheduledJobTransfer[]> GetScheduledJobs(UserInfo userInfo)
        {
            return new Response<ScheduledJobTransfer[]>
            {
                ResponseType = CommandResponseType.Error,
                ErrorInfo = GetNotStartedErrorInfo()
            };
        }

        public Response<ScheduledJobTransfer> GetScheduledJob(long jobId, UserInfo userInfo)
        {
            return BuildResponseCommand();
        }

        /// <summary>
        /// Shared by the three single-job methods, so their not-started responses are identical.
        /// </summary>
        private Response<ScheduledJobTransfer> BuildResponseCommand()
        {
            return new Response<ScheduledJobTransfer>
            {
                ResponseType = CommandResponseType.Error,
                ErrorInfo = GetNotStartedErrorInfo()
            };
        }
    }
}
