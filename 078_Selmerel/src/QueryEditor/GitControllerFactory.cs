/*
 * Creates the controller for a repository path. A null or empty path gives a GitNullController
 * with no repository behind it. Otherwise the repository manager must first confirm that the path
 * is a Git repository, which throws if it is not. Only then is a GitController built, and its
 * constructor opens the provider.
 */
using Selmerel.Core;
using Selmerel.QueryEditor.Git.Managers;
using static Selmerel.QueryEditor.Git.Managers.GitRepositoryManager;

namespace Selmerel.QueryEditor;

/// <summary>
/// Used to create an instance of <see cref="GitController"/>
/// </summary>
public class GitControllerFactory
{
    private readonly GitRepositoryManager _RepositoryManager;

    public GitControllerFactory(GitRepositoryManager manager)
    {
        _RepositoryManager = manager;
    }

    public IGitController CreateInstance(string path = null)
    {
        if (string.IsNullOrEmpty(path))
        {
            return new GitNullController();
        }

        _RepositoryManager.ThrowIfNotAGitRepository(path);

        return new GitController(path);
    }
}
