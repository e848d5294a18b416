/*
 * Generates a test flow for one REST API flow document. The constructor opens the trace session
 * and reads the document's resource and method. Process then checks the resource, asks the server
 * for the active endpoints matching the document's alternate keys, and generates from the only
 * match. When several endpoints match, a dialog lets the user pick one, and the chosen endpoint's
 * deployment name becomes the save subfolder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public class RestTestFlowGenerator : RestTestFlowGenerationBase
{
    protected RDataflowDocument Document;
    protected RestMethod Method;
    protected string Resource;

    public RestTestFlowGenerator(RDataflowDocument document)
    {
        Document = document;
        // The document name serves as its file path, and the conflict dialog later uses it for the
        // flow name.
        FilePath = document?.Name;
        Initialize();
    }

    protected override void Initialize()
    {
        SetupTraceSession();
        Resource = Document.GetResource();
        Method = Document.GetEndPointMethod();
    }

    protected override void Verify()
    {
        // VerifyResource returns true when the resource is missing, so only a present resource
        // leads to Generate.
        if (!ApiFlowDeploymentHelper.VerifyResource(Document, false))
            Generate();
        else 
            AddTrace(Strings.TestFlowGenerationFailed, TraceSeverity.Error);
    }

    public override void Process()
    {
        try
        {
            // TraceId stays zero when creating the session threw, and the run then stops without
            // tracing.
            if (TraceId == 0) return;
            Verify();
        }
        catch(Exception ex)
        {
            AddTrace(ex.Message,TraceSeverity.Error);
        }
    }

    protected override void Generate()
    {
        var title = string.Format(Strings.FetchinDetails, Method.GetDescription().ToUpper(),
            Resource);
        AddTrace(title);
        RequestDetails();
    }

    protected override void RequestDetails()
    {
        var response = Task.Run(() =>
            JaldaLinContext.Client.Servers.CurrentAsync.LoadActiveEndpointForTestFlowGeneration(
                Document.GetAlternateKeys())).Result;

        if (response == null || (response != null && response.Length == 0))
        {
            throw new Exception(Messages.FlowNotDeployed.Text);            
        }

        StartGeneration(response);
    }

    protected void StartGeneration(Endpoint[] response)
    {
        // One match is used directly and several go to the conflict dialog; RequestDetails never
        // passes zero matches here.
        if (response.Length == 1)
        {
            SubDirectoryName = response?.First().DeploymentName;
            Generateflow(response.First());
        }
        else
        {
            ResolveConflicts(response);
        }
    }

    private Endpoint ShowConflictWindow(Endpoint[] response)
    {
        var endPointFlow = new FlowWithEndpoints
        {
            FlowName = Path.GetFileName(FilePath),
            Endpoints = response
        };

        var conflict = new FormResolveConflictingEndpointsWPF(endPointFlow);
        conflict.ShowDialog();

        // Any result other than OK returns null, which ResolveConflicts traces as a cancellation.
        if (conflict.MessageBoxResult != MessageBoxResult.OK) return null;
        
        return conflict.SelectedEndpoints.First();
    }
    
    private void ResolveConflicts(Endpoint[] response)
    {
        var resolveMessage = string.Format(Strings.ResolveFlowConflicts, Method.GetDescription().ToUpper(), Resource);
        AddTrace(resolveMessage, TraceSeverity.ItemCompleted);

        var selectedEndpoint = ShowConflictWindow(response);

        if (selectedEndpoint == null)
        {
            AddTrace(Strings.FlowGenerationCanceled, TraceSeverity.ItemCompleted);
            return;
        }

        SubDirectoryName = selectedEndpoint.DeploymentName;
        Generateflow(selectedEndpoint);
    }
}
