using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    public class RestClientLayoutBuilderFactory
    {
        public static RestClientLayoutBuilder GetLayoutBuilderInstance(DataflowItemDataRestOpenApi restOpenApi)
        {
            // XML media types (any casing, spacing or parameters) get the XML builder; any other
            // content type falls through to the JSON builder.
            if (ApiContentTypeChecker.GetRestFormatType(restOpenApi.OutputContentType) == RestFormatType.Xml)
            {
                return new RestClientXmlLayoutBuilder(restOpenApi);
            }

            else
            {
                return new RestClientLayoutBuilder(restOpenApi);
            }
        }
    }
}
