/*
 * Generates a test flow from an endpoint the caller already has, without a server lookup. Wrapping
 * the endpoint in a one-element array sends StartGeneration down its single-endpoint path, which
 * saves the flow under that endpoint's deployment name.
 */
using System;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.ServerManager;

public class RestTestFlowGeneratorFromDeployment: RestTestFlowGenerator
{
    private Endpoint _CurrentEndpoint;
    private TestflowGenerationResponse _TestflowGeneration;

    public RestTestFlowGeneratorFromDeployment(RDataflowDocument document, Endpoint endpoint) : base(document)
    {
        _CurrentEndpoint = endpoint;
    }

    protected override void RequestDetails()
    {
        if (_CurrentEndpoint == null)
        {
            throw new Exception(Messages.FlowNotDeployed.Text);            
        }

        StartGeneration(new[] { _CurrentEndpoint });
    }
}
