/*
 * Root shape of a deserialized Postman collection: metadata, top-level items, collection variables
 * and collection auth.
 */
namespace Selmerel.Core
{
    public class PostmanCollection
    {
        public PostmanInformation info { get; set; }
        public PostmanPaths[] item { get; set; }
        public PostmanVariables[] variable { get; set; }
        public PostmanAuth auth { get; set; }
    }
}
