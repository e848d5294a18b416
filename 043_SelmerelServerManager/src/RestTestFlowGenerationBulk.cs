/*
 * Generates or saves test flows for a whole deployment and writes traces into the deployment's
 * existing trace session instead of creating a new one. A caller that already has a server
 * response can store it with SaveResponses, which saves every returned test flow first and then
 * every shared connection. Process instead asks the server for all endpoints of the deployment and
 * runs Generateflow for each active one.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public class RestTestFlowGenerationBulk : RestTestFlowGenerationBase
{
    protected override string SubDirectoryName { get; set; }

    public string DeploymentName { get; set; }

    public TestflowGenerationResponse Responses { get; set; }

    public RestTestFlowGenerationBulk(Deployment deployment, TestflowGenerationResponse responses)
    {
        DeploymentName = SubDirectoryName = deployment.Name;
        TraceId = deployment.TraceSessionId;
        Responses = responses;
    }

    public void SaveTestflows()
    {
        // When Responses is null, both SaveTestflows and SaveSharedConnections do nothing.
        Responses?.Testflows.ForEach(SaveTestflow);
    }

    public void SaveSharedConnections()
    {
        Responses?.ConnectionInfo.Values.ForEach(SaveSharedConnection);
    }
    
    public void SaveResponses()
    {
        SaveTestflows();
        SaveSharedConnections();
    }
    
    public override void Process()
    {
        try
        {
            Verify();
        }
        catch (Exception ex)
        {
            AddTrace(ex.Message, TraceSeverity.Error);
        }
    }

    protected override void Generate()
    {
        var title = string.Format(Strings.TestFlowBulkFetch, DeploymentName);
        AddTrace(title);
        RequestDetails();
    }

    protected override void Initialize()
    {
        SetupTraceSession();
    }

    protected override void Verify()
    {
        if (!string.IsNullOrWhiteSpace(DeploymentName))
            Generate();
        else
            AddTrace(Strings.TestFlowGenerationBulkFailed, TraceSeverity.Error);
    }

    protected override void RequestDetails()
    {
        // This blocks on the asynchronous server call; exceptions from it reach Process wrapped in
        // AggregateException and are traced there.
        var endpoints = Task.Run(
            () => JaldaLinContext.Client.Servers.CurrentAsync.GetAllEndpointsForDeployment(DeploymentName)).Result;

        // An endpoint list that is null or empty means the deployment has no deployed flows, and
        // the exception ends the run as an error trace.
        if (endpoints == null || (endpoints != null && endpoints.GetCount() == 0))
        {
            throw new Exception(Messages.DepFlowNotDeployed.Text);
        }

        endpoints?.ForEach(ProcessEndpoint);
    }

    private void ProcessEndpoint(Endpoint endpoint)
    {
        if (endpoint.IsActive)
        {
            AddTrace(string.Format(Strings.ActiveDeploymentRetrieved, endpoint.DisplayObject, DeploymentName));                    
            // Every active endpoint is called with the default donotGenerateTestFlow value of
            // false.
            Generateflow(endpoint);
        }
        else
        {
            AddTrace(string.Format(Strings.NoActiveDeploymentRetrieved, endpoint.DisplayObject, DeploymentName),
                TraceSeverity.Warning);                    
            AddTrace(Strings.TestflowGenerationFailed, TraceSeverity.Error);
        }
    }
}
