using Selmerel.Core;
using RestSharp;
using RestSharp.Authenticators;

namespace Selmerel.Transfer.Dataflow;

public class IntegratedAuthenticator : IAuthenticator
{
    public ValueTask Authenticate(RestClient client, RestRequest request)
    {
        // The token is added as a bearer Authorization header on every request that uses this
        // authenticator.
        request.AddHeader("Authorization", "Bearer " + JaldaLinContext.AuthToken);
        return ValueTask.CompletedTask;
    }
}
