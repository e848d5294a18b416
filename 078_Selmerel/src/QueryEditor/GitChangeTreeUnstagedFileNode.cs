/*
 * Node for an unstaged file; all of its behaviour comes from the GitChangeTreeFileNode base.
 */
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    public class GitChangeTreeUnstagedFileNode : GitChangeTreeFileNode
    {
        public GitChangeTreeUnstagedFileNode(GitStatusEntry entry) : base(entry)
        {
        }
    }
}
