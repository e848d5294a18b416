/*
 * Node in the collection tree that holds folder children and, optionally, its own request and
 * example responses.
 */
namespace Selmerel.Core
{
    public class PostmanPath
    {
        public string name { get; set; }
        public PostmanFolder[] item { get; set; }
        public PostmanRequest request { get; set; }
        public PostmanResponse[] response { get; set; }
    }
}
