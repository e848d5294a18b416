/*
 * Adds and removes Git repository paths in the user's "GitMru" recent list.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor.Git.Managers
{
    public class GitMruManager
    {
        public void AddGitRepositoryToMru(string repositoryPath)
        {
            // The path serves as both the entry's key and its display text; removal looks the
            // entry up by the same path.
            JaldaLinContext.UserContext.AddMruInstance(
                   "GitMru", repositoryPath, repositoryPath, null, null);
        }

        public void RemoveGitRepositoryFromMru(string repositoryPath)
        {
            JaldaLinContext.UserContext.RemoveMruInstance("GitMru", repositoryPath);
        }
       
    }
}
