/*
 * Generates test flows for the REST endpoints under a deployment tree node. The constructor loads
 * each child endpoint's flow XML from its file path and keeps an endpoint only when its flow
 * loaded and has at least one action; it then opens a new trace session. Process runs Verify,
 * Generate, RequestDetails and GenerateTestFlows in that order and traces progress. Active
 * endpoints go to Generateflow, and inactive ones are traced as failures. ApiFlowsInDeployment and
 * ApiEndpoints are filled together, so one index points to the same endpoint in both.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Exception = System.Exception;

namespace Selmerel.ServerManager;

public class RestTestFlowBulkGeneratorFromDeployment: RestTestFlowGenerationBase
{   List<RDataflowDocument> ApiFlowsInDeployment;
    List<Endpoint> ApiEndpoints;
    TreeNodeDeployment TreeNodeDeployment;
    TestflowGenerationResponse _TestflowGeneration;

    protected override string SubDirectoryName { get; set; }

    private string DeploymentName { get; set; }

    public RestTestFlowBulkGeneratorFromDeployment(TreeNodeDeployment deploymentNode)
    {
        TreeNodeDeployment = deploymentNode;
        // The deployment name is also the project subfolder that generated flows are saved into.
        // TraceId is first taken from the deployment and is then replaced by the session
        // Initialize creates; if creating that session fails, the deployment's id stays.
        DeploymentName = SubDirectoryName = deploymentNode.Deployment.Name;
        TraceId = deploymentNode.Deployment.TraceSessionId;
        GetFlowData();
        Initialize();
    }

    protected override void Initialize()
    {
        SetupTraceSession();
    }

    private void GetFlowData()
    {
        ApiFlowsInDeployment = new List<RDataflowDocument>();
        ApiEndpoints = new List<Endpoint>();
        // foreach casts every child node to TreeNodeRestOperation, so a child of another type
        // throws InvalidCastException out of the constructor.
        foreach (TreeNodeRestOperation tnEndpoint in TreeNodeDeployment?.Nodes)
        {
            GetRDocumentAndSetData(tnEndpoint);
        }
    }

    private void GetRDocumentAndSetData(TreeNodeRestOperation endpoint)
    {
        var flowPath = endpoint?.Endpoint.FlowPath?.Path;
        var rdoc = new RDataflowPersister().LoadXmlFromFile(flowPath);
        // A loaded document's name is set to its file path; a null one is passed on unchanged and
        // is reported and skipped by SetFlowAndEndpoints.
        if (rdoc != null)
            rdoc.Name = flowPath;
        SetFlowAndEndpoints(endpoint?.Endpoint, rdoc);
    }

    private void SetFlowAndEndpoints(Endpoint endpoint, RDataflowDocument rDataflowDocument)
    {
        try
        {
            // A rejected flow is shown in an error box and dropped, and the loop goes on with the
            // remaining endpoints.
            if (!IsEnable(rDataflowDocument))
            {
                throw new Exception(Messages.APIFlowMustContainARequestResponsesObject.Text);
            }

            ApiFlowsInDeployment.Add(rDataflowDocument);
            ApiEndpoints.Add(endpoint);
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    private bool IsEnable(RDataflowDocument rDataflowDocument)
    {
        return rDataflowDocument != null && rDataflowDocument.Actions.Any();
    }

    public override void Process()
    {
        try
        {
            // Zero means no trace session id is set, so the method returns without generating or
            // tracing anything.
            if (TraceId == 0) return;
            Verify();
        }
        catch(Exception ex)
        {
           AddTrace(ex.Message,TraceSeverity.Error);
        }
    }

    protected override void Verify()
    {
        if (!string.IsNullOrWhiteSpace(DeploymentName))
            Generate();
        else
            AddTrace(Strings.TestFlowGenerationBulkFailed, TraceSeverity.Error);
    }

    protected override void Generate()
    {
        var title = string.Format(Strings.TestFlowBulkFetch, DeploymentName);
        AddTrace(title);
        RequestDetails();
    }

    protected override void RequestDetails()
    {
        if (ApiEndpoints.Any() == false)
        {
            throw new Exception(Messages.DepFlowNotDeployed.Text);                
        }

        GenerateTestFlows();
    }

    private void GenerateTestFlows()
    {
        for (var i = 0; i < ApiEndpoints.Count; i++)
        {
            // Only the last endpoint gets generateSharedConn true. With three endpoints, indices 0
            // and 1 call Generateflow with donotGenerateTestFlow true, and index 2 calls it with
            // false.
            ProcessEndpoint(ApiEndpoints[i], i == ApiEndpoints.Count - 1);
        }
    }

    private void ProcessEndpoint(Endpoint endpoint, bool generateSharedConn)
    {
        if (endpoint.IsActive)
        {
            AddTrace(string.Format(Strings.ActiveDeploymentRetrieved, endpoint.DisplayObject, DeploymentName));                    
            Generateflow(endpoint, !generateSharedConn);
        }
        else
        {
            AddTrace(string.Format(Strings.NoActiveDeploymentRetrieved, endpoint.DisplayObject, DeploymentName),
                TraceSeverity.Warning);                    
            AddTrace(Strings.TestflowGenerationFailed, TraceSeverity.Error);
        }
    }
}
