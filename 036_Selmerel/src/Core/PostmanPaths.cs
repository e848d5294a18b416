/*
 * Top-level collection item; its children are PostmanPath items, not folders.
 */
namespace Selmerel.Core
{
    public class PostmanPaths
    {
        public PostmanPath[] item { get; set; }
        public string name { get; set; }
        public PostmanRequest request { get; set; }
        public PostmanResponse[] response { get; set; }
    }
}
