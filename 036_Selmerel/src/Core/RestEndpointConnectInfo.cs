/*
 * Holds an endpoint's name, parameter list and authentication info; Verify does nothing and
 * Validate returns success with an empty message whatever the state.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public class RestEndpointConnectInfo : IVerifiable, INamed
{
    public string Name { get; set; }

    public void Verify(VerificationContext context, int contextIndex = -1, object? contextType = null)
    {
    }

    public (bool, string) Validate()
    {
        return (true, string.Empty);
    }

    public RestParameterPropertiesList Parameters { get; set; } = [];

    public EndpointAuthInfo AuthInfo { get; set; } = new();
}
