/*
 * String constants for OpenAPI output: a deployment selector, the HTTPS scheme prefix, the JSON
 * media type, the schema reference prefix, schema type names, a version string and a base API
 * path.
 */
namespace Selmerel.Transfer
{
    internal class OpenAPIConstants
    {
        public const string STR_DeploymentAll = "AllDeployments";
        public const string STR_HTTPs = "https://";
        public const string STR_APPLICATIONJSON = "application/json";
        public const string STR_ComponentPath = "#/components/schemas/";
        public const string STR_Object = "object";
        public const string STR_Array = "array";
        public const string STR_Verion = "1.0";
        public const string STR_BasePath = "/api/publishing";
    }
}
