using RestSharp;
using RestSharp.Authenticators;
using System;

namespace Selmerel.DataTransfer.REST;

/// <summary>
/// Authenticator class for API Key Authentication in RestSharp.
/// </summary>
public class APIKeyAuthenticator : IAuthenticator
{
    /// <summary>
    /// Sends an API key as a header, query or cookie parameter, replacing any parameter of the same
    /// name.
    /// </summary>
    private readonly string APIKey;
    private readonly ParameterType ParameterType;
    private readonly string Value;

    /// <summary>
    /// Handler for logging and tracing
    /// </summary>
    internal RestInvokerTraceWriter TraceHandler;

    /// <summary>
    /// Initializes a new instance of the <see cref="APIKeyAuthenticator"/> class.
    /// </summary>
    /// <param name="traceHandler">The handler used for tracing.</param>
    /// <param name="apiKey">The API key name (e.g., "X-API-KEY").</param>
    /// <param name="value">The API key value (the actual key string).</param>
    /// <param name="parameterType">The location of the API key (e.g., in Header, QueryString, or Cookie).</param>
    public APIKeyAuthenticator(RestInvokerTraceWriter traceHandler, string apiKey, string value, ParameterType parameterType = ParameterType.HttpHeader)
    {
        // Null is rejected but empty strings are accepted.
        if (apiKey == null || value == null)
            throw new ArgumentNullException("APIKey");


        APIKey = apiKey;
        Value = value;
        ParameterType = parameterType;
        TraceHandler = traceHandler;
    }

    /// <summary>
    /// Intercepts the RestSharp request and adds the API key, replacing any existing parameter of the same name.
    /// </summary>
    /// <param name="client">The RestClient instance (not used in this method).</param>
    /// <param name="request">The RestQuest instance to be modified.</param>
    public ValueTask Authenticate(RestClient client, RestRequest request)
    {
	    // Existing parameters with the key's name are removed first so the request does not carry
	    // two of them.
	    foreach (var parameter in request.Parameters.Where(RemoveParameter).ToList())
		    request.RemoveParameter(parameter);

	    // As a header, the key name is the header name and the key value is the header value, e.g.
	    // "X-API-KEY: abc123".
	    if (ParameterType == ParameterType.HttpHeader)
		    request.AddParameter(APIKey, Value, ParameterType);
	    else
		    request.AddParameter(APIKey, Value, ParameterType);
	    return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Determines whether the parameter matches the authenticator's parameter type and name and should be removed.
    /// </summary>
    /// <param name="obj">The parameter to potentially remove.</param>
    /// <returns>True if the parameter is to be removed, otherwise false.</returns>
    private bool RemoveParameter(Parameter obj)
    {
	    var result = MatchParameterType(obj.Type, obj.Encode) && obj.Name.Equals(APIKey, StringComparison.OrdinalIgnoreCase);

	    if (!result)
		    return result;

	    TraceHandler.WriteDublicateParameterTrace(APIKey);
	    return result;
    }

    /// <summary>
    /// Determines if the parameter type matches the authenticator's parameter type.
    /// </summary>
    /// <param name="parameterType">The parameter type to match.</param>
    /// <param name="encode">False for a query parameter sent without encoding.</param>
    /// <returns>True if the parameter type matches, otherwise false.</returns>
    private bool MatchParameterType(ParameterType parameterType, bool encode)
    {
	    // An unencoded query parameter counts as a match when the key is set for the query string
	    // or GetOrPost, so it is removed too.
	    return parameterType == ParameterType.QueryString && !encode ? ParameterType == ParameterType.QueryString || ParameterType == ParameterType.GetOrPost : parameterType.Equals(ParameterType);
    }
}
