/*
 * Abstract base that groups the branch commands under the shared Git command base.
 */
using Selmerel.QueryEditor;

namespace Selmerel.QueryEditor;

internal abstract class GitBranchCommandBase : GitCommandBase
{
    protected GitBranchCommandBase()
    {
    }
}
