/*
 * Node for a staged file; all of its behaviour comes from the GitChangeTreeFileNode base.
 */
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    public class GitChangeTreeStagedFileNode : GitChangeTreeFileNode
    {
        public GitChangeTreeStagedFileNode(GitStatusEntry entry) : base(entry)
        {
        }
    }
}
