using System.Net;
using RestSharp;
using RestSharp.Authenticators;

namespace Selmerel.DataTransfer.REST;

/// <summary>
/// Carries NTLM credentials for a REST connection. RestSharp sends credentials through the
/// client's message handler, which it builds with the client, so whoever builds a client puts
/// <see cref="Credentials"/> on its options; nothing is added to each request.
/// </summary>
public class NtlmAuthenticator : IAuthenticator
{
	public NtlmAuthenticator(string username, string password)
	{
		Credentials = new NetworkCredential(username, password);
	}

	public ICredentials Credentials { get; }

	public ValueTask Authenticate(RestClient client, RestRequest request)
	{
		return ValueTask.CompletedTask;
	}
}
