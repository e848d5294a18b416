/*
 * Shared base for the REST test flow generators, which follow Initialize and then Process, Verify,
 * Generate and RequestDetails as each subclass defines them. The server proxy is captured once in
 * the constructor, and every trace is written through it under TraceId. Generateflow asks the
 * server to build a test flow for one endpoint. It saves the first returned flow into the project
 * under SubDirectoryName and stores the first returned shared connection.
 */
using System;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public abstract class RestTestFlowGenerationBase
{	protected string FilePath;
    protected ITransferServerProxy Server;
	protected long TraceId;

	protected abstract void Initialize();
	public abstract void Process();
	protected abstract void Verify();
    protected abstract void Generate();
    protected abstract void RequestDetails();

    protected IServerComponentHost Host => JaldaLinContext.GetInstance(TenantContext.TenantName);

    protected virtual string SubDirectoryName { get; set; }

    protected RestTestFlowGenerationBase()
    {
        Server = JaldaLinContext.Client.Servers.Current;
    }

    /// <summary>
    /// The session is created before it is registered in the progress and log window, which is then
    /// activated, so the tab shows the new TraceId.
    /// </summary>
    protected void SetupTraceSession()
    {
        SetSessionID();
        var description = $"{TraceId} - Generating TestFlows";
        MonitorDeployment(TraceId, description, "");
    }

    private void SetSessionID()
    {
        try
        {
            var session = new TraceSession();
            // On failure the error is shown and TraceId keeps its earlier value, which is zero
            // unless the subclass has already set it.
            TraceId = Server.CreateNewTraceSession(session);
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    private static void MonitorDeployment(long traceSessionId, string title, string toolTip)
    {
        var page = (JobMonitoringTabControl)IdeManager.Instance.GetDockableWindowInnerControl("TransferProgressAndLog");
        page.AddTraceProcess(traceSessionId, title, toolTip);
        IdeManager.Instance.ActivateDockableWindow("TransferProgressAndLog", false);
    }

    protected void AddTrace(string message, TraceSeverity severity = TraceSeverity.Normal)
    {
        var traceItem = new TraceItem(message, severity)
        {
            TraceSessionId = TraceId,
            ServerName = JaldaLinContext.Client.Servers.Current.ServerInfo?.ServerName
        };

        Server.WriteTrace(traceItem);
    }

    protected void WriteFile(string path)
    {
        var normalPath = path.Replace(@" ", "%20");
        var message = $"{Strings.TestflowGenerated}  {Core.FilePath.ToClientTrace(Host, normalPath)}";

        var traceItem = new TraceItem()
        {
            ServerName = JaldaLinContext.Client.Servers.Current.ServerInfo?.ServerName,
            Message = message,
            Severity = TraceSeverity.ItemCompleted,
            TraceSessionId = TraceId
        };

        Server.WriteTrace(traceItem);
    }

    protected virtual void Generateflow(Endpoint details, bool donotGenerateTestFlow = false)
    {
        // Any exception from the request or the saves is written as an error trace instead of
        // being thrown.
        try
        {
            var traceMessage = string.Format(Strings.GeneratingFor, details.DisplayObject);
            AddTrace(traceMessage);
            var response = Server.GenerateTestFlow(details, donotGenerateTestFlow);
            SaveTestflow(response.Testflows.FirstOrDefault());
            // An empty ConnectionInfo map gives a default pair whose Value is null, and
            // SaveSharedConnection ignores that.
            SaveSharedConnection(response.ConnectionInfo.FirstOrDefault().Value);
        }
        catch (Exception ex)
        {
            AddTrace(ex.Message, TraceSeverity.Error);
        }
    }

    protected void SaveSharedConnection(RestApiConnectInfo connectInfo)
    {
        
        if (connectInfo == null) return;
        JaldaLinContext.Client.ProjectController.AddUpdateRestApiSharedConnection(connectInfo, null, true);
    }
    
    protected void SaveTestflow(TestFlowGenerationResult result)
    {
        var endpoint = result.Endpoint;

        var flow = (DataflowDocument)XmlConverter.GetObjectFromXml(result.TestflowXml, typeof(DataflowDocument));
        // Slashes are replaced after the name is built. With resource /orders/{id} and flow file
        // GetOrder.xml, the part after the method becomes __orders_[id]-GetOrder.
        flow.Name = $"[{endpoint.RequestType.GetDescription()}]_[{endpoint.RestMethod}]_{GetResource(endpoint)}-{Path.GetFileNameWithoutExtension(endpoint.FlowPath.RelativePath)}.{FileType.XmlFile}".Replace(@"/", "_");
        
        Save(flow);
    }

    string GetResource(Endpoint endpoint)
    {
        // Braces become brackets, and a null resource adds nothing to the name.
        return endpoint.Resource != null ? endpoint.Resource.Replace("{", "[").Replace("}", "]") : string.Empty;
    }

    protected virtual void Save(DataflowDocument flow)
    {
        // A closed project has no controller, so saving stops with an exception that Generateflow
        // traces.
        if (JaldaLinContext.Client.ProjectController == null)
        {
            throw new Exception(Strings.ProjecthasBeenClosed);
        }

        var path = JaldaLinContext.Client.ProjectController.SaveTestFlow(flow, SubDirectoryName);
        WriteFile(path);
    }

    protected FilePath GetFlowPath(string flowPath)
    {
        return new FilePath
        {
            Path = flowPath,
            RelativePath = Core.FilePath.GetRelativePath(flowPath, JaldaLinContext.ProjectController?.CurrentProjectPath)
        };
    }
}
