/*
 * Holds the string literals used in OpenAPI generation: the media type, schema type names,
 * component reference prefix and document version. Some match literals written inline elsewhere.
 */
namespace Selmerel.DataTransfer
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
