/*
 * Key/value pair shared by query and header parameters.
 */
namespace Selmerel.Core
{
    public class PostmanParam
    {
        public string key { get; set; }
        public string value { get; set; }
    }
}
