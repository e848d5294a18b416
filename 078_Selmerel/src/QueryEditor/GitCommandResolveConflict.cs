/*
 * Abstract base holding the path of the conflicted file that the resolve commands act on.
 */
namespace Selmerel.QueryEditor;

internal abstract class GitCommandResolveConflict : GitCommandBase
{
    protected readonly string FilePath;

    protected GitCommandResolveConflict(string filePath)
    {
        FilePath = filePath;
    }
}
