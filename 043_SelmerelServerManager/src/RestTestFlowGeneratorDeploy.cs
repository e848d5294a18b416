/*
 * Generates a test flow for one flow document within a named deployment. Instead of matching by
 * alternate keys, it asks the server for the endpoint with the document's method, resource,
 * deployment and project-relative flow path. It generates from that endpoint only if the endpoint
 * is active.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.ServerManager;

public class RestTestFlowGeneratorDeploy : RestTestFlowGenerator
{    
    private readonly string DeploymentName;
        
    public RestTestFlowGeneratorDeploy(RDataflowDocument document, string deploymentName) : base(document)
    {
        // This runs after the base constructor, whose Initialize has already set the Method and
        // Resource that RequestDetails uses.
        DeploymentName = SubDirectoryName = deploymentName;
    }

    protected override void RequestDetails()
    {
        var endpointRequest = new EndpointsLoadDetails
        {
            Method = Method,
            Resource = Resource,
            DeploymentName = DeploymentName,
            FlowPath = GetFlowPath(FilePath),
        };
        
        var response = Task.Run(() =>
            JaldaLinContext.Client.Servers.CurrentAsync.GetEndpoint(endpointRequest)).Result;

        // If no endpoint matches this combination, the run ends through Process as an error trace.
        if (response == null)
        {
            throw new System.Exception(Messages.FlowNotDeployed.Text);           
        }

        Generate(response);
    }

    private void Generate(Endpoint endpoint)
    {
        if (endpoint.IsActive)
        {
            StartGeneration(endpoint);
        }
        else
        {
            HandleDeactive(endpoint);
        }
    }

    private void HandleDeactive(Endpoint endpoint)
    {
        // An inactive endpoint produces a warning and a failure trace, and no flow is generated.
        AddTrace(string.Format(Strings.NoActiveDeploymentRetrieved, endpoint.DisplayObject, DeploymentName), TraceSeverity.Warning);
        AddTrace(Strings.TestflowGenerationFailed, TraceSeverity.Error);
    }

    private void StartGeneration(Endpoint endpoint)
    {
        AddTrace(string.Format(Strings.ActiveDeploymentRetrieved, endpoint.DisplayObject, DeploymentName));
        Generateflow(endpoint);
    }
}
