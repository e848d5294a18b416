/*
 * Picks the preview builder for an item: OpenAPI REST items get the response or request builder
 * according to the flag, and every other item gets the base builder.
 */
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

class RawPreviewBuilderFactory
{
    internal static RawPreviewBuilder GetInstance(ISupportsPreviewRawData itemData, bool isRestOpenApiResponse)
    {
        if (itemData is DataflowItemDataRestOpenApi)
        {
            return isRestOpenApiResponse
                ? new RestClientResponseRawPreviewBuilder()
                : new RestClientRequesteRawPreviewBuilder();
        }

        return new RawPreviewBuilder();
    }
}
