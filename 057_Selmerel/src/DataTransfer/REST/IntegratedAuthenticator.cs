using Selmerel.Core;
using RestSharp;
using RestSharp.Authenticators;

namespace Selmerel.DataTransfer.REST;

/// <summary>
/// Authenticator class for integrated authentication in RestSharp.
/// </summary>
public class IntegratedAuthenticator : IAuthenticator
{
	/// <summary>
	/// Intercepts the RestSharp request and adds the bearer token.
	/// </summary>
	public ValueTask Authenticate(RestClient client, RestRequest request)
	{
		// Adds the app's auth token as a parameter named Bearer, using RestSharp's default
		// parameter type.
		request.AddParameter("Bearer", JaldaLinContext.AuthToken);
		return ValueTask.CompletedTask;
	}
}
