/*
 * Carries recursion state for one tree level: the 1-based depth, the accumulated category path,
 * and the parent node's Current access path.
 */
namespace Selmerel.Transfer;

public class TreeDataSetBuilderInfo
{
    public int Depth { get; set; } = 1;
    public string Path { get; set; } = string.Empty;
    public string Previous { get; set; } = string.Empty;

    public TreeDataSetBuilderInfo()
    {
    }

    public TreeDataSetBuilderInfo(int depth, string path, string previous)
    {
        Depth = depth;
        Path = path;
        Previous = previous;
    }
}
