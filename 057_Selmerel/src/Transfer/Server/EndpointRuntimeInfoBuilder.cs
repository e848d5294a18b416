/*
 * Builds an EndpointRuntimeInfo for one endpoint of a deployment. It creates a low-priority API
 * flow job carrying the deployment's archive bytes and config path, loads the endpoint's flow
 * document, and builds the flow to get the request shape. It then copies the creator and, for
 * plots deployments, forces the endpoint active. Any failure is raised as a host error event and
 * Build returns null, so callers must handle a null result.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Dataflow;
using System;
using System.Threading;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.Server;
using Selmerel.Localization;

namespace Selmerel.Transfer.Server;

internal class EndpointRuntimeInfoBuilder : DisposableBase
{
    private IServerComponentHost Host { get; }
    private readonly EndpointRuntimeInfo EprInfo;
    private readonly string ArchivePath;
    internal EndpointRuntimeInfoBuilder(IServerComponentHost host, string endpoint, string archivePath)
    {
        Host = host;
        ArchivePath = archivePath;
        EprInfo = new EndpointRuntimeInfo(StrToEndpointConverter.GetEndpoint(endpoint));
    }
    
    internal EndpointRuntimeInfoBuilder(IServerComponentHost host, Endpoint endpoint,string archivePath)
    {
        Host = host;
        ArchivePath = archivePath;
        EprInfo = new EndpointRuntimeInfo(endpoint);
    }
    internal EndpointRuntimeInfo Build(DeploymentInfo info)
    {
        try
        {
            // The job is created first because SetDocument attaches the loaded document to it and
            // stores it as the current job.
            var job = GetNewJob(info);
            SetDocument(job);
            SetEndpointProps(info);
            return EprInfo;
        }
        catch (Exception e)
        {
            Host.RaiseErrorEvent(new ErrorInfo(e));
            return null;
        }
    }

    private void SetEndpointProps(DeploymentInfo info)
    {
        EprInfo.CreatedBy = info.CreatedBy;
        // Only plots deployments override the active flag; others keep the value copied from the
        // endpoint.
        if (!info.IsPlotsDeployment)
        {
            return;
        }
        EprInfo.IsActive = true;
    }
  
    private Job GetNewJob(DeploymentInfo info)
    {
        return new Job
        {
            TransferJobType = ServerJobType.APIflow,
            JobPriority = JobPriority.Low,
            CancellationTokenSource = new CancellationTokenSource(),
            IsApiRuntimeJob = true,
            ArchiveBytes = info.ArchiveBytes,
            ConfigFilePath = info.Deployment.ClusterConfigFilePath
        };
    }

    private void SetDocument(Job job)
    {
        var endpoint = EprInfo.Endpoint;
        var loader = new ArchiveLoader(Host);
        // Result blocks the calling thread until the archive load finishes. Any exception from the
        // load surfaces here and is caught in Build.
        var document = loader.LoadRDataflow(endpoint.DeploymentId, ArchivePath , endpoint.FlowPath?.RelativePath).Result;
        if(document == null)
        {
            throw new Exception(string.Format(Localizable.Strings.UnableToLoadFlow,endpoint.FlowPath.Path));
        }
        SetProperties(job, document);
    }
    
    private void SetProperties(Job job, RDataflowDocument document)
    {
        BuildFlow(document);
        job.SetObject(document);
        job.FilePathResolved = new FilePath(EprInfo.Endpoint.FlowPath);
        job.JobOptions = GetJobOptions(document);
        EprInfo.CurrentJob = job;
        EprInfo.Endpoint.ResponseOptions = document.GetPaginatedResponseOptions();
    }

    private void BuildFlow(RDataflowDocument document)
    {
        using var builder = new RDataflowBuilder(document);
        builder.Build();
        EprInfo.Request = builder.Request;
    }

    /// <summary>
    /// Pushdown is either off entirely or applied to both source and target, decided only by
    /// whether the document reports it can push down.
    /// </summary>
    private JobOptions GetJobOptions(RDataflowDocument document)
    {
        if (!document.CanPushdown)
        {
            return new JobOptions { PushdownOption = PushdownOption.None };
        }

        return new JobOptions { PushdownOption = PushdownOption.SourceAndTarget };
    }
}
