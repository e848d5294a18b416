using System;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.DataContracts;

/// <summary>
/// The test flows generated for the endpoints of a deployment, and the shared connections they
/// call the API through, one per connection name.
/// </summary>
[Serializable]
public class TestflowGenerationResponse
{
    public List<TestFlowGenerationResult> Testflows { get; set; } = new List<TestFlowGenerationResult>();

    public Dictionary<string, RestApiConnectInfo> ConnectionInfo { get; set; } = new Dictionary<string, RestApiConnectInfo>();

    public void AddTestflow(TestFlowGenerationResult testflow)
    {
        Testflows.Add(testflow);
    }

    /// <summary>
    /// A connection with the same name as one already held replaces it.
    /// </summary>
    public void AddConnection(RestApiConnectInfo connectInfo)
    {
        ConnectionInfo[connectInfo.Name] = connectInfo;
    }
}
