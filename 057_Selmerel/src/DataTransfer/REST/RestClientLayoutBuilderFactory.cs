using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    public class RestClientLayoutBuilderFactory
    {
        public static RestClientLayoutBuilder GetLayoutBuilderInstance(DataflowItemDataRestOpenApi restOpenApi)
        {
            // Exact string match only: a different case or spacing of the XML content type falls
            // through to the JSON builder.
            if (restOpenApi.OutputContentType == "text/xml;charset=utf-8")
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
