/*
 * Runs data preview jobs in process on top of the shared in-process job manager, and answers
 * preview and visualization requests for those jobs. StartJob checks licensing and the repository
 * connection, then goes straight to the base class's StartJobImp, which skips the
 * single-running-job check that the base StartJob applies. CreateProcessInstance picks the process
 * class from the job's preview settings. The two data requests look the process up by id among
 * running and completed processes, and turn every failure into an error response.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Server;

internal class ServerComponentInProcPreviewJobManager : ServerComponentInprocJobManager, IPreviewJobManager
{
    public ServerComponentInProcPreviewJobManager(IServerComponentHost host) : base(host)
    {
    }

    protected override ServerComponentTypes ComponentType => ServerComponentTypes.PreviewJobManager;

    public override Response<long> StartJob(Job job, UserInfo userInfo)
    {
        // The manager's host is used only when the job has none of its own.
        job.Host ??= Host;
        Host.CheckLicensing(userInfo);
        // A repository connection error is sent back as the response and no process is created.
        var errorInfo = Host.GetRepositoryConnectError();
        if (errorInfo != null)
            return new Response<long>
            {
                ErrorInfo = errorInfo
            };

        // User and a fresh trace writer are set before StartJobImp, so the process created there
        // already has them.
        job.UserInfo = userInfo;
        job.TraceWriter = new TraceWriterCollection(job, new TraceItemList());
        return StartJobImp(job);
    }

    public Response<PreviewResponse> GetPreviewData(PreviewDataRequest requestInfo)
    {
        var response = new Response<PreviewResponse>();
        try
        {
            // Completed processes are searched too, so preview data stays readable after the run
            // ends until the stale-process pulse or DisposePreviewJob removes it.
            var process = GetProcess(requestInfo.ProcessId);
            if (process == null)
            {
                response.ResponseType = CommandResponseType.ProcessNotFound;
                response.HttpCode =HttpResponseCode.ResourceNotFound;
                response.ErrorInfo = new ErrorInfo()
                {
                    Message = String.Format(Localizable.Messages.DataPreviewProcessP0NotFound.Text, requestInfo.ProcessId),
                };
            }
            else
            {
                // The cast throws if the process is not a DataflowViewServerProcess. The catch
                // below turns that into an Error response.
                response.Result = ((DataflowViewServerProcess)process).GetPreviewData(requestInfo);
            }
        }
        catch (Exception ex)
        {
            response.ResponseType = CommandResponseType.Error;
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    public Response<VisualizeResponse> GetVisualizeData(PreviewVisualizeRequest requestInfo)
    {
        var response = new Response<VisualizeResponse>();
        try
        {
            var process = GetProcess(requestInfo.ProcessId);
            if (process == null)
            {
                response.ResponseType = CommandResponseType.ProcessNotFound;
                response.HttpCode = HttpResponseCode.ResourceNotFound;
                response.ErrorInfo = new ErrorInfo()
                {
                    Message = String.Format(Localizable.Messages.ProcessP0NotFound.Text, requestInfo.ProcessId),
                };
            }
            else
            {
                // Same as in GetPreviewData: a process of any other type ends up as an Error
                // response.
                response.Result = ((DataflowViewServerProcess)process).GetVisualizeData(requestInfo);
            }
        }
        catch (Exception ex)
        {
            response.ResponseType = CommandResponseType.Error;
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

  protected override IProcess CreateProcessInstance(IServerComponentHost host, Job job)
    {
        // Each job gets a new cancellation token source before its process is built.
        job.CancellationTokenSource= JaldaLinContext.CreateTaskTokenSource();

        // None runs a profile when IsProfile is set and a plain preview when it is not.
        // Every other StatisticalTest value runs pre-analytics.
        if (job.PreviewSettings.StatisticalTest == StatisticalTestMode.None)
        {
            return job.PreviewSettings.IsProfile
                ? new DataflowProfileServerProcess(host, job)
                : new DataflowPreviewServerProcess(host, job);
        }

        return new DataflowPreAnalyticsServerProcess(host, job);
    }
}
