/*
 * Handles scheduled job requests on the server: loading, listing, saving and deleting jobs. Every
 * public method first checks the caller's permission and returns a Response rather than throwing,
 * so any exception becomes ErrorInfo marked unhandled. The permission check returns null for users
 * who may view all jobs, or the user otherwise. That value limits the jobs GetItems returns and
 * the visibility check. Reads go through _scheduledJobPersister, while inserts, updates and
 * deletes go through _scheduledJobPersisterWithPrams. Successful saves and deletes raise a server
 * event on both the host and the global event manager.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Localization;

namespace Selmerel.Transfer.Server
{
    internal class ScheduledJobManager : ServerComponentBase, IScheduledJobManager
    {
        private readonly ScheduledJobTransferPersister _scheduledJobPersister;
        private readonly ScheduledJobTransferPersisterWithParams _scheduledJobPersisterWithPrams;
        public ScheduledJobManager(IServerComponentHost host) : base(host)
        {
            _scheduledJobPersister = new ScheduledJobTransferPersister(host) { DbInfo = host.DbInfo };
            _scheduledJobPersisterWithPrams = new ScheduledJobTransferPersisterWithParams(host.DbInfo);
        }

        protected override ServerComponentTypes ComponentType => ServerComponentTypes.ScheduledJobManager;

        public Response<ScheduledJobTransfer> GetScheduledJob(long jobId, UserInfo userInfo)
        {
            var response = new Response<ScheduledJobTransfer>();

            try
            {
                // The job must be visible to the caller before it is loaded, unless the caller may
                // view all jobs.
                var user = CheckAndGetScheduleSecurityUserInfo(userInfo);
                CheckJobVisibleToUser(jobId, user);

                response.Result = _scheduledJobPersister.LoadJob(jobId);
                response.ResponseType = CommandResponseType.Success;
            }
            catch (Exception e)
            {
                response.ErrorInfo = new ErrorInfo(e) { IsUnhandledException = true };
            }

            return response;
        }

        public Response<ScheduledJobTransfer[]> GetScheduledJobs(UserInfo userInfo)
        {
            var response = new Response<ScheduledJobTransfer[]>();

            try
            {
                var user = CheckAndGetScheduleSecurityUserInfo(userInfo);

                // Disposable jobs are excluded, so only regular scheduled jobs are listed.
                response.Result = _scheduledJobPersister
                    .GetItems(user)
                    .Where(x => x.IsDisposable == false)
                    .ToArray();

                response.ResponseType = CommandResponseType.Success;
            }
            catch (Exception e)
            {
                response.ErrorInfo = new ErrorInfo(e) { IsUnhandledException = true };
            }

            return response;
        }

        public Response<ScheduledJobTransfer> SaveScheduledJob(ScheduledJobTransfer job, UserInfo userInfo)
        {
            var response = new Response<ScheduledJobTransfer>();

            try
            {
                CheckAndGetScheduleSecurityUserInfo(userInfo);
                // The deploy limit is checked before any field of the job is changed, so a
                // rejected save leaves the incoming object untouched.
                CheckMaxDeployedJobLimit(job, userInfo);
                // Each file path is converted with FilePath.ToClient before storing, and null
                // entries are skipped.
                job.FilePaths?.ForEach(x => x?.SetPath(FilePath.ToClient(Host, x.Path)));

                job.UserInfo = userInfo;
                if (!string.IsNullOrEmpty(userInfo?.UserName))
                {
                    job.UserName = userInfo.UserName;
                }
                job.UpdatedBy = userInfo?.UserName;
                // An Id of 0 marks a new job, which also gets CreatedBy. Any other Id updates the
                // existing row.
                if (job.Id == 0)
                {
                    job.CreatedBy = userInfo?.UserName;
                    _scheduledJobPersisterWithPrams.InsertWithParameters(job, true);
                }
                else
                {
                    _scheduledJobPersisterWithPrams.UpdateWithParameters(job, false);
                }

                // The job is read back by Id through GetScheduledJob, and only its Result is kept.
                // If that read fails, Result is null while this response still reports Success.
                response.Result = GetScheduledJob(job.Id, userInfo).Result;
                response.ResponseType = CommandResponseType.Success;

                // Log it
                string eventMessage = job.IsDisposable
                    ? Localizable.Messages.ScheduledJobP0WasManuallyRunByUserP1.Text
                    : Localizable.Messages.ScheduledJobP0WasSavedByUserP1.Text;

                var eventObj = new ServerEvent
                {
                    Severity = ServerEventSeverity.Info,
                    Message = string.Format(eventMessage, job.Name, userInfo?.FullUserName)
                };

                Host.RaiseServerEvent(eventObj);
                JaldaLinContext.EventManager.RaiseEvent(eventObj);
            }
            catch (Exception e)
            {
                response.ErrorInfo = new ErrorInfo(e) { IsUnhandledException = true };
            }

            return response;
        }

        public Response<ScheduledJobTransfer> DeleteScheduledJob(long id, UserInfo userInfo)
        {
            var response = new Response<ScheduledJobTransfer>();

            try
            {
                //1. Check Authorization
                var user = CheckAndGetScheduleSecurityUserInfo(userInfo);
                CheckJobVisibleToUser(id, user);

                // The connection is opened only for the delete and is disposed right after it.
                using (var connection = Host.CreateAndOpenConnection(HostConnectionUsage.HostManagement))
                {
                    _scheduledJobPersisterWithPrams.DeleteWithKey(id, connection);
                }

                response.ResponseType = CommandResponseType.Success;

                //Log it
                var eventObj = new ServerEvent
                {
                    Severity = ServerEventSeverity.Info,
                    Message = string.Format(Localizable.Messages.ScheduledJobP0WasDeletedByUserP1.Text, id,
                        userInfo.FullUserName)
                };

                Host.RaiseServerEvent(eventObj);
                JaldaLinContext.EventManager.RaiseEvent(eventObj);
            }
            catch (Exception e)
            {
                response.ErrorInfo = new ErrorInfo(e) { IsUnhandledException = true };
            }

            return response;
        }

        private UserInfo CheckAndGetScheduleSecurityUserInfo(UserInfo userInfo)
        {
            var perm = Host.ClusterSettings.GetPermission(userInfo);

            // The caller needs either permission to submit jobs or server admin rights.
            if (!perm.CanSubmitJobs && !perm.IsServerAdmin)
            {
                throw new TransferException(
                    string.Format(Localizable.Messages.YouAreNotAuthorizedToPerformThisOperation.Text));
            }

            // Null here means the caller may see every job. Callers pass it on as the user that
            // limits the jobs they see.
            var scheduleUser = perm.ViewJobAuthorization == AuthorizationType.AllJobs ? null : userInfo;
            return scheduleUser;
        }

        private void CheckJobVisibleToUser(long jobId, UserInfo scheduleUser)
        {
            // A null schedule user skips the check. Otherwise the job must be among that user's
            // jobs.
            if (scheduleUser != null && !_scheduledJobPersister.GetItems(scheduleUser).Any(x => x.Id == jobId))
            {
                throw new TransferException(
                    string.Format(Localizable.Messages.YouAreNotAuthorizedToPerformThisOperation.Text));
            }
        }
        private void CheckMaxDeployedJobLimit(ScheduledJobTransfer job, UserInfo userInfo)
        {
            // Inactive jobs are never counted against the limit.
            if (!job.IsActive)
            {
                return;
            }

            var scheduleUser = CheckAndGetScheduleSecurityUserInfo(userInfo);

            // Only active jobs visible to this caller are counted, which is every active job when
            // the caller may view all jobs.
            var allActiveJobs = _scheduledJobPersister.GetItems(scheduleUser);
            allActiveJobs = allActiveJobs.Where(i => i.IsActive).ToList();

            var deployedCount = allActiveJobs.Count;

            var selectedJob = allActiveJobs.FirstOrDefault(i => i.Id == job.Id);
            // A job that is already active is not counted twice. For example, with a limit of 5
            // and 5 active jobs, re-saving one of them counts 4 and passes, while a new sixth job
            // counts 5 and is rejected.
            if (selectedJob != null)
            {
                deployedCount--;
            }

            if (deployedCount >= Host.LicenseManager.MaxDeployedJobs)
            {
                throw new TransferException(string.Format(Localizable.Messages.MaxDeployedJobLimitReached.Text));
            }
        }
    }
}
