/*
 * Gives AI code access to the current project: its path, and its items filtered by file type or
 * content type. As shown, the path is null and the item list is empty, never null.
 */
using Selmerel.Core.AI.Tools;

namespace Selmerel.Core.AI
{
    public class AiProjectContext
    {
        public string GetProjectPath()
        {
            return null;
        }

        public IEnumerable<AiProjectItem> GetProjectItems(AiProjectItemFilter filter)
        {
            return [];
        }
    }
    
    
    public class AiProjectItem
    {
        public string FullPath { get; set; }
        public string ContentType { get; set; }
    }
    
    public class AiProjectItemFilter
    {
        public string FileType { get; set; }
        public string ContentType { get; set; }
    }
}
