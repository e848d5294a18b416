using Selmerel.Core;
using RestSharp;
using RestSharp.Authenticators;

namespace Selmerel.Transfer.Dataflow;

public class IntegratedAuthenticator : IAuthenticator
{
    public ValueTask Authenticate(RestClient client, RestRequest request)
    {
        // The token is added as a parameter named "Bearer" on every request that uses this
        // authenticator.
        request.AddParameter("Bearer", JaldaLinContext.AuthToken);
        return ValueTask.CompletedTask;
    }
}
