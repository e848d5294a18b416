/*
 * Empty subclass of GitCommandBase that groups the commands used by the Git history view.
 */
using Selmerel.QueryEditor.Git.Managers;

namespace Selmerel.QueryEditor
{
    internal class GitHistoryCommandBase : GitCommandBase
    {
    }
}
