/*
 * Tree node for a conflicted file. It passes the conflict's file path to the base node with
 * Conflicted status and keeps the GitConflict.
 */
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;

namespace Selmerel.QueryEditor
{
	public class GitChangeTreeConflictFileNode : GitChangeTreeFileNode
	{
        public readonly GitConflict Conflict;

        public GitChangeTreeConflictFileNode(GitConflict conflict) : base(new GitStatusEntry(conflict.GetFilePath(), GitFileStatus.Conflicted))
        {
            Conflict = conflict;
        }
	}
}
