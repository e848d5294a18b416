using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Microsoft.AspNetCore.Mvc;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    public partial class ServerApis
    {
        /// <summary>
        /// A successful response gives 200 with its result; a failed one gives the HTTP code the
        /// server set on it, or 400 when none was set.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private ActionResult<T> BuildActonResult<T>(Response<T> response)
        {
            if (response.ResponseType == CommandResponseType.Success)
            {
                return Ok(response.Result);
            }

            if (response.HttpCode == HttpResponseCode.AOk)
            {
                return BadRequest(response.ErrorInfo);
            }

            return StatusCode((int)response.HttpCode, response.ErrorInfo);
        }

        /// <summary>
        /// Places the caller's bearer token and user name in the app context before work that
        /// reads them from there.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void SetTokenAndUserName()
        {
            if (Request != null)
            {
                JaldaLinContext.UserAccess.AuthToken = Request.Headers["Authorization"].ToString().Replace("Bearer", "").Trim();
            }

            JaldaLinContext.UserAccess.CurrentlyLoggedInUser = CurrentUsername;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private async Task<ActionResult<long>> StartScheduledJobInternal(long scheduledJobId)
        {
            try
            {
                var scheduledJob = Server.ScheduledJobManager.GetScheduledJob(scheduledJobId, user).Result;
                var job = new Job(scheduledJob, Server);

                return await RunAsync(() => Server.JobManager.StartJob(job, user));
            }
            catch (Exception ex)
            {
                return BadRequest(new ErrorInfo(ex));
            }
        }
    }
}
