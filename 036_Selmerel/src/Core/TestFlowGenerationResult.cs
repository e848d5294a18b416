using System;

namespace Selmerel.DataContracts;

/// <summary>
/// A test flow generated for one deployed endpoint, as the XML of its dataflow document.
/// </summary>
[Serializable]
public class TestFlowGenerationResult
{
    public TestFlowGenerationResult()
    {
    }

    public TestFlowGenerationResult(Endpoint endpoint, string testflowXml)
    {
        Endpoint = endpoint;
        TestflowXml = testflowXml;
    }

    public Endpoint Endpoint { get; set; }

    public string TestflowXml { get; set; }
}
