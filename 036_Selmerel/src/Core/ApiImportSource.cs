/*
 * Import source choices, most with display text.
 */
namespace Selmerel.Core
{
    public enum ApiImportSource
    {
        [EnumDescription("JSON/YML File")]
        JsonYmlFile = 1,

        [EnumDescription("JSON/YML URL")]
        JsonYmlUrl,

        [EnumDescription("Postman Collection")]
        PostmanCollection,

        [EnumDescription("Custom API")]
        CustomApiSet,
        [EnumDescription("Custom Connectors")]
        CustomConnectors,
        [EnumDescription("WSDL File")]
        WSDLFile,
        [EnumDescription("WSDL Url")]
        WSDLUrl,
        /// <summary>
        /// These last two members have no description attribute.
        /// </summary>
        LiveApi,
        Odata,
    }
}
