/*
 * Forwards an OCR request to the AI server. The caller's endpoint is used as the full URL, and the
 * content is posted through a handler built from the configured server address and port.
 */
using Selmerel.Core.Multitenancy;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer;

public class AIFeaturesApiService(AppConfig config) : IAIFeaturesApiService, IEndpointService
{
    private AIHttpRequestsHandler RequestsHandler = new(config?.PythonServerConfigInput?.ipAddress,
        config?.PythonServerConfigInput?.port);

    public async Task<string> PerformGoogleOCRApiCall(string endpoint, StringContent content, CancellationToken cancellationToken)
    {
        var apiReponse = await RequestsHandler.SendPostRequestAsync(content, endpoint, cancellationToken);

        return apiReponse;
    }
}
