using System.Net.Http;

namespace Selmerel.DataTransfer;

/// <summary>
/// Defines a contract for creating HTTP requests based on a prompt, intended for use with various AI services.
/// </summary>
public interface IRequestBuilder
{
    /// <summary>
    /// Creates an HTTP request message using the specified prompt and options tailored for AI service endpoints.
    /// </summary>
    /// <param name="prompt">The prompt to include in the request, typically used for AI model input.</param>
    /// <param name="context">Additional context and settings necessary for sending the API request. Contains preconfigured
    /// options specific to the AI processor, including API access and model configuration.</param>
    /// <returns>An <see cref="HttpRequestMessage"/> configured with necessary headers, content, and parameters for sending to an
    /// AI service endpoint.</returns>
    HttpRequestMessage CreateHttpRequest(string prompt,AiProcessorContext context);
}
