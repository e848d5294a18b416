/*
 * Hands out archives by repository path, with run-time and read-only options.
 */
namespace Selmerel.Core;

public interface IArchiveCache
{
    IArchive Get(string repositoryPath, bool isRunTime = false, bool isReadOnly = false, IFileContext context = null);
    void RemoveArchive(string repositoryPath, bool isRunTime = false);
}
