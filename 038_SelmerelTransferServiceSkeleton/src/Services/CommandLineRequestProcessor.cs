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
/// a job file or a regression, terminates a job, reports a job's status and its trace from the index
/// the client has already printed, saves deployments and data model deployments, and schedules a
/// deployed item.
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
                case CommandLineRequestType.RegressionRun:
                    RunRegression(request, response);
                    break;
                case CommandLineRequestType.Terminate:
                    TerminateJob(request, response);
                    break;
                case CommandLineRequestType.Status:
                case CommandLineRequestType.RegressionStatus:
                    response.Status = _server.JobManager.GetJobStatus(request.JobId);
                    response.OutputText = EnumProcessor.GetDescription(response.Status);
                    break;
                case CommandLineRequestType.Info:
                case CommandLineRequestType.RegressionMaxTraceEntryIndex:
                    AddJobInfo(request, response);
                    break;
                case CommandLineRequestType.Deploy:
                    Deploy(request.DeploymentName, request.FilePath, request, response);
                    break;
                case CommandLineRequestType.DeployFromDeploymentDirectory:
                    Deploy(FilePath.GetFileNameWithoutExtension(request.FilePath), request.FilePath, request, response);
                    break;
                case CommandLineRequestType.DeployDataModel:
                    DeployDataModel(request, response);
                    break;
                case CommandLineRequestType.Schedule:
                    Schedule(request, response);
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

    /// <summary>
    /// Runs the file as a regression test job, as the server's TestCaseJob call starts it.
    /// </summary>
    private void RunRegression(CommandLineClientRequest request, CommandLineClientResponse response)
    {
        var job = new Job(new FilePath(request.FilePath), request.UserInfo, false, false) { RegressionType = RegressionType.Current };
        var startResponse = _server.StartTestCaseJob(job, request.UserInfo);
        if (startResponse.ResponseType != CommandResponseType.Success)
        {
            response.ErrorInfo = startResponse.ErrorInfo;
            return;
        }

        response.JobId = startResponse.Result;
        response.Status = _server.JobManager.GetJobStatus(response.JobId);
        response.OutputText = string.Format(Localizable.Messages.JobIdP0.Text, response.JobId);
    }

    /// <summary>
    /// Saves a deployment of the archive at archivePath, as the server's deployment call saves one.
    /// </summary>
    private void Deploy(string name, string archivePath, CommandLineClientRequest request, CommandLineClientResponse response)
    {
        var deployment = new Deployment { Name = name, UserArchiveFilePath = archivePath, ClusterArchiveFilePath = archivePath, IsActive = true };
        var saveResponse = _server.Admin.SaveDeployment(deployment, request.UserInfo);
        response.ErrorInfo = saveResponse.ErrorInfo;
        response.OutputText = Localizable.Messages.Deployment2HasBeenSuccessfullyCreated.Text;
    }

    /// <summary>
    /// Saves a data model deployment of the archive, as the server's virtual model call saves one.
    /// </summary>
    private void DeployDataModel(CommandLineClientRequest request, CommandLineClientResponse response)
    {
        var name = FilePath.GetFileNameWithoutExtension(request.FilePath);
        var model = new VirtualDataModelInfo { Name = name, VirtualDataModelName = name, ArchiveFilePath = new FilePath(request.FilePath), IsActive = true };
        var saveResponse = _server.Admin.SaveVirtualDataModelInfo(model, request.UserInfo);
        response.ErrorInfo = saveResponse.ErrorInfo;
        response.OutputText = string.Format(Localizable.Messages.VirtualModelDeploymentForP0.Text, name);
    }

    /// <summary>
    /// Saves the schedule file of a deployed item (a scheduled job written as XML, as a deployment's
    /// schedule configuration reads it) for the named deployment, through the server's schedule call.
    /// </summary>
    private void Schedule(CommandLineClientRequest request, CommandLineClientResponse response)
    {
        var deployment = _server.Admin.LoadDeployment(request.DeploymentName);
        if (deployment.ErrorInfo != null || deployment.Result == null)
        {
            response.ErrorInfo = deployment.ErrorInfo ?? new ErrorInfo(new CPException(Localizable.Messages.DeploymentNotFound.Text));
            return;
        }

        var schedule = (ScheduledJobTransfer)XmlConverter.XmlFileToClassObject(request.DeployedItem, typeof(ScheduledJobTransfer));
        schedule.DeploymentId = deployment.Result.Id;
        var saveResponse = _server.ScheduledJobManager.SaveScheduledJob(schedule, request.UserInfo);
        if (saveResponse.ErrorInfo != null)
        {
            response.ErrorInfo = saveResponse.ErrorInfo;
            return;
        }

        response.OutputText = string.Format(Localizable.Messages.ScheduledJobP0WasSavedByUserP1.Text, saveResponse.Result?.Name ?? schedule.Name, request.UserInfo?.FullUserName);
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
            // The entries before InfoIndex are read too (and skipped below); 500 more at most, as the job monitor reads them.
            TraceFilter = new TraceItemFilter { MaxItems = Math.Max(0, request.InfoIndex) + 500 }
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
