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
		// Adds the app's auth token as a bearer Authorization header.
		request.AddHeader("Authorization", "Bearer " + JaldaLinContext.AuthToken);
		return ValueTask.CompletedTask;
	}
}
