using System;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Sdk;
using Selmerel.Transfer.Server;

namespace Selmerel.TransferServiceSkeleton.Services;

/// <summary>
/// Serves the requests of the command-line client against the tenant's transfer server: it runs
/// a job file, terminates a job, and reports a job's status and its trace from the index the
/// client has already printed.
/// </summary>
public class CommandLineRequestProcessor
{
    private readonly TransferServer _server;

    public CommandLineRequestProcessor(TransferServer server)
    {
        _server = server;
    }

    /// <summary>
    /// Never throws: a failure comes back as a response whose ErrorInfo is set.
    /// </summary>
    public async Task<CommandLineClientResponse> ProcessRequest(CommandLineClientRequest request)
    {
        var response = new CommandLineClientResponse
        {
            Request = request,
            JobId = request.JobId,
            RegressionIds = request.RegressionIds
        };

        try
        {
            switch (request.RequestType)
            {
                case CommandLineRequestType.Run:
                    await RunJob(request, response);
                    break;
                case CommandLineRequestType.Terminate:
                    TerminateJob(request, response);
                    break;
                case CommandLineRequestType.Status:
                    response.Status = _server.JobManager.GetJobStatus(request.JobId);
                    break;
                case CommandLineRequestType.Info:
                    AddJobInfo(request, response);
                    break;
                default:
                    response.ErrorInfo = new ErrorInfo(new CPException(
                        string.Format(Localizable.Messages.CommandLineRequestP0IsNotSupported.Text, request.RequestType)));
                    break;
            }
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    private async Task RunJob(CommandLineClientRequest request, CommandLineClientResponse response)
    {
        var job = new Job(new FilePath(request.FilePath), request.UserInfo, false, false);
        job.CommandLineParameters.AddRange(request.Parameters);

        var startResponse = await _server.JobManager.StartJobAsync(job, request.UserInfo);
        if (startResponse.ResponseType != CommandResponseType.Success)
        {
            response.ErrorInfo = startResponse.ErrorInfo;
            return;
        }

        response.JobId = startResponse.Result;
        response.Status = _server.JobManager.GetJobStatus(response.JobId);
        response.OutputText = string.Format(Localizable.Messages.JobIdP0.Text, response.JobId);
    }

    private void TerminateJob(CommandLineClientRequest request, CommandLineClientResponse response)
    {
        var terminateResponse = _server.JobManager.TerminateProcess(request.JobId, request.UserInfo);
        if (terminateResponse.ResponseType != CommandResponseType.Success)
        {
            response.ErrorInfo = terminateResponse.ErrorInfo;
        }

        response.Status = _server.JobManager.GetJobStatus(request.JobId);
    }

    /// <summary>
    /// Returns the trace entries from InfoIndex on, at most InfoMaxCount of them when that is set.
    /// </summary>
    private void AddJobInfo(CommandLineClientRequest request, CommandLineClientResponse response)
    {
        var monitoringResponse = _server.JobManager.GetJobMonitoringInfo(new MonitoringRequestInfo
        {
            ProcessId = request.JobId,
            UserInfo = request.UserInfo,
            TraceFilter = new TraceItemFilter()
        });

        if (monitoringResponse.ResponseType != CommandResponseType.Success || monitoringResponse.Result == null)
        {
            response.ErrorInfo = monitoringResponse.ErrorInfo;
            return;
        }

        var info = monitoringResponse.Result;
        var entries = info.TraceItems.Skip(Math.Max(0, request.InfoIndex));
        if (request.InfoMaxCount > 0)
        {
            entries = entries.Take(request.InfoMaxCount);
        }

        var lines = entries.Select(item => item.Message).ToList();

        response.Status = info.Status;
        response.ErrorInfo = info.ErrorInfo;
        response.StartTraceItemIndex = request.InfoIndex;
        response.TraceEntryCount = lines.Count;
        response.OutputText = string.Join(Environment.NewLine, lines);
    }
}
