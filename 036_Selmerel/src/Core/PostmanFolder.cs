/*
 * Folder-level item in the collection tree; its children are PostmanPath items, which can hold
 * folders again.
 */
namespace Selmerel.Core
{
    public class PostmanFolder
    {
        public string name { get; set; }
        public PostmanPath[] item { get; set; }
        public PostmanRequest request { get; set; }
        public PostmanResponse[] response { get; set; }
    }
}
