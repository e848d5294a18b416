/*
 * History command with no name, descriptor, image or behavior beyond what GitHistoryCommandBase
 * provides.
 */
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    internal class GitCommandHistoryToolbarCommitCountCombo : GitHistoryCommandBase
    {
        public GitCommandHistoryToolbarCommitCountCombo()
        {
        }
    }
}
