/*
 * Builds the three Swagger addresses used for wrapper generation: the server's own document, the
 * functions API document and a deployed-API document. Only the server's own address uses the base
 * URL without the tenant.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.DataTransfer.PythonNet.Wrappers;

public class GenerateApiWrappersRequest
{
    public string ServerSwaggerUrl { get; set; } = string.Empty;
    public string FunctionsSwaggerUrl { get; set; } = string.Empty;
    public string DeployedSwaggerUrl { get; set; } = string.Empty;

    public static GenerateApiWrappersRequest CreateGenerateApiWrappersRequest()
    {
        var apiEndpoint = "api";
        var serverSwaggerUrl = EndpointBaseUrl.ServerBaseUrlWithoutTenant + Localizable.Strings.swaggerv1swagger_json;
        // The interpolated literals only assemble a fixed path, giving the base URL followed by
        // /api/functions/swagger.
        var functionsSwaggerUrl = $"{EndpointBaseUrl.ServerBaseUrl}/{"api/functions"}/{"swagger"}";
        var deployedSwaggerUrl = $"{EndpointBaseUrl.ServerBaseUrl}/{apiEndpoint}/{UriTemplates.BuildUri("GenerateSwagger/{deploymentId}", -1)}";

        var output = new GenerateApiWrappersRequest
        {
            ServerSwaggerUrl = serverSwaggerUrl,
            FunctionsSwaggerUrl = functionsSwaggerUrl,
            DeployedSwaggerUrl = deployedSwaggerUrl
        };
        return output;
    }
}
