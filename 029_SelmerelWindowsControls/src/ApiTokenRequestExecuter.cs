using System.Net.Http;

namespace Selmerel.WindowsControls;

/// <summary>
/// Sends one token request with the given client and waits for the reply.
/// </summary>
public class ApiTokenRequestExecuter
{
    private readonly HttpClient _httpClient;
    private readonly HttpRequestMessage _httpRequestMessage;

    public ApiTokenRequestExecuter(HttpClient httpClient, HttpRequestMessage httpRequestMessage)
    {
        _httpClient = httpClient;
        _httpRequestMessage = httpRequestMessage;
    }

    public HttpResponseMessage GetResponse()
    {
        return _httpClient.Send(_httpRequestMessage);
    }
}
