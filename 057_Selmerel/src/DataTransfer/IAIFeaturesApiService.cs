/*
 * Endpoint service that adds a cancellable OCR API call, posting string content.
 */
using System.Net.Http;

namespace Selmerel.DataTransfer;

public interface IAIFeaturesApiService : IEndpointService
{
    Task<string> PerformGoogleOCRApiCall(string endpoint, StringContent content, CancellationToken cancellationToken);
}
