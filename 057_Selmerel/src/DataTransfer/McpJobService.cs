/*
 * Exposes job operations of the transfer server as MCP tools, each a thin wrapper over the host's
 * job manager. Every method casts Host to TransferServer, makes one synchronous job-manager call,
 * and wraps the outcome in an McpToolResponse through Task.FromResult. Any exception, including a
 * failed cast when Host is not a TransferServer, is caught and returned as Success = false with
 * the exception message. RerunJob, GetJobInfo, StopJob, ListJobs and ResumeJob pass
 * UserInfo.CurrentUser to the job manager.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer;

public class McpJobService : McpServiceServer
{
    public override string ServiceName => "Job Service";

    public override string Category => "Server Jobs";

    [McpTool()]
    public async Task<McpToolResponse> GetJobStatus(int jobId)
    {
        try
        {
            // The tool result is the text from ToString, not the JobStatus value itself; this tool
            // takes an int id while the other tools take a long.
            JobStatus jobStatus = ((TransferServer)Host).JobManager.GetJobStatus(jobId);
            return await Task.FromResult(new McpToolResponse { Success = true, Result = jobStatus.ToString() });

        }
        catch (Exception ex)
        {
            return new McpToolResponse { Success = false, ErrorMessage = ex.Message };
        }
    }

    [McpTool()]
    public async Task<McpToolResponse> RerunJob(long jobId)
    {
        try
        {
            // Only the id in response.Result is returned. The response type is not checked, so
            // Success is true whenever no exception is thrown.
            Response<long> response = ((TransferServer)Host).JobManager.RerunJob(jobId, 0, UserInfo.CurrentUser);
            var result = new { jobId = response.Result };
            return await Task.FromResult(new McpToolResponse { Success = true, Result = result });
        }
        catch (Exception ex)
        {
            return new McpToolResponse { Success = false, ErrorMessage = ex.Message };
        }
    }

    [McpTool()]
    public async Task<McpToolResponse> GetJobInfo(long jobId)
    {
        try
        {
            // Id and JobIds are both set to the same id. Only the first returned JobInfo is used.
            JobListFilter filter = new JobListFilter
            {
                Id = jobId,
                JobIds = { jobId }
            };
            Response<JobInfo[]> response = ((TransferServer)Host).JobManager.GetJobInfos(filter, UserInfo.CurrentUser);
            // A null or empty result is reported as a not-found error rather than thrown.
            if (response.Result == null || response.Result.Length == 0)
            {
                return new McpToolResponse { Success = false, ErrorMessage = $"Job with ID {jobId} not found." };
            }
            return await Task.FromResult(new McpToolResponse { Success = true, Result = response.Result[0] });
        }
        catch (Exception ex)
        {
            return new McpToolResponse { Success = false, ErrorMessage = ex.Message };
        }
    }

    [McpTool()]
    public async Task<McpToolResponse> ChangeJobPriority(long jobId, int newPriority)
    {
        try
        {
            // The range is checked before the cast because casting an int to an enum accepts any
            // value. For example, 9 passes, while 10 or -1 is rejected here.
            if (newPriority < 0 || newPriority > 9)
            {
                return new McpToolResponse { Success = false, ErrorMessage = "Priority must be between 0 and 9." };
            }
            JobPriority priority = (JobPriority)newPriority;
            Response<int> response = ((TransferServer)Host).JobManager.ChangeJobPriority(jobId, priority);
            var result = new { jobId = jobId, priority = newPriority, result = response.Result };
            return await Task.FromResult(new McpToolResponse { Success = true, Result = result });
        }
        catch (Exception ex)
        {
            return new McpToolResponse { Success = false, ErrorMessage = ex.Message };
        }
    }

    [McpTool()]
    public async Task<McpToolResponse> StopJob(long jobId)
    {
        try
        {
            Response<long> response = ((TransferServer)Host).JobManager.TerminateProcess(jobId, UserInfo.CurrentUser);
            // A failed termination still yields Success = true for the tool call. The outcome is
            // carried in the inner success flag, which is true only when ResponseType is Success.
            var result = new { jobId = jobId, success = response.ResponseType == CommandResponseType.Success };
            return await Task.FromResult(new McpToolResponse { Success = true, Result = result });
        }
        catch (Exception ex)
        {
            return new McpToolResponse { Success = false, ErrorMessage = ex.Message };
        }
    }

    [McpTool()]
    public async Task<McpToolResponse> GetJobMonitoringInfo(long jobId)
    {
        try
        {
            // Only ProcessId is set on the monitoring request.
            MonitoringRequestInfo monitoringRequestInfo = new MonitoringRequestInfo
            {
                ProcessId = jobId,
            };

            Response<JobMonitoringInfoBase> response = ((TransferServer)Host).JobManager.GetJobMonitoringInfo(monitoringRequestInfo);

            // response.Result is passed through unchanged and may be null.
            return await Task.FromResult(new McpToolResponse { Success = true, Result = response.Result });
        }
        catch (Exception ex)
        {
            return new McpToolResponse { Success = false, ErrorMessage = ex.Message };
        }
    }

    [McpTool()]
    public async Task<McpToolResponse> GetJobErrorInfo(long jobId)
    {
        try
        {
            ErrorInfo response = ((TransferServer)Host).JobManager.GetJobErrorInfo(jobId);

            return await Task.FromResult(new McpToolResponse { Success = true, Result = response});
        }
        catch (Exception ex)
        {
            return new McpToolResponse { Success = false, ErrorMessage = ex.Message };
        }
    }

    [McpTool()]
    public async Task<McpToolResponse> ListJobs(string? status = null, int limit = 10)
    {
        try
        {
            // With no status given the filter stays empty; the limit parameter caps the number of
            // returned entries.
            JobListFilter filter = new JobListFilter();

            // An empty string is treated the same as null, so no status filter is applied.
            if (!string.IsNullOrEmpty(status))
            {
                JobStatusGroups jobStatusEnum;
                // Parsing ignores case, so "running" and "Running" both match the same member.
                // Enum.TryParse also accepts numeric strings.
                if (Enum.TryParse(status, true, out jobStatusEnum))
                {
                    filter.JobStatus = jobStatusEnum;
                }
                else
                {
                    // The error lists every JobStatusGroups name so the caller can retry with a
                    // valid value.
                    return new McpToolResponse
                    {
                        Success = false,
                        ErrorMessage = $"Invalid status: {status}. Valid values are: {string.Join(", ", Enum.GetNames(typeof(JobStatusGroups)))}"
                    };
                }
            }

            Response<JobInfo[]> response = ((TransferServer)Host).JobManager.GetJobInfos(filter, UserInfo.CurrentUser);

            // The full list is fetched first and then truncated. With 25 jobs and limit 10, the
            // first 10 in the returned order are sent, and a limit of 0 or below yields an empty
            // array. A null Result stays null.
            return await Task.FromResult(new McpToolResponse { Success = true, Result = response.Result?.Take(limit).ToArray() });
        }
        catch (Exception ex)
        {
            return new McpToolResponse { Success = false, ErrorMessage = ex.Message };
        }
    }

    [McpTool()]
    public async Task<McpToolResponse> ResumeJob(long jobId)
    {
        try
        {
            // The 0 argument is passed as in RerunJob. The response carries the id of the resumed
            // job, which is returned next to the original id.
            var response = ((TransferServer)Host).JobManager.ResumeJob(jobId, 0, UserInfo.CurrentUser);
            var result = new { originalJobId = jobId, resumedJobId = response.Result };
            return await Task.FromResult(new McpToolResponse { Success = true, Result = result });
        }
        catch (Exception ex)
        {
            return new McpToolResponse { Success = false, ErrorMessage = ex.Message };
        }
    }
}
