/*
 * Builds the context menu for one commit in the history view. It has two entries: copy the commit
 * ID, and revert the commit. The revert entry starts its own group and is enabled only for merge
 * commits. BuildPopupMenu registers each new menu with the IDE bar manager before returning it.
 */
using Selmerel.Core.Versioning.Git;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WPFWrappers.BarControls;

namespace Selmerel.QueryEditor
{
    public class GitHistoryMenuBuilder : ToolBarBuilderBase
    {

        public WPFPopupMenu BuildPopupMenu(GitCommit commit)
        {
            var popup = BuildCommitMenu(commit);

            // Each call adds one more popup to the bar manager's PopupMenus collection.
            IdeManager.BarManager.PopupMenus.Add(popup);

            return popup;
        }

        private WPFPopupMenu BuildCommitMenu(GitCommit commit)
        {
            var popup = new WPFPopupMenu("GitHistoryMenu");

            popup.CommandLinks.Add(CreateCommitHistoryCommand(new GitCommandCopyCommitIdToClipboard(commit)));
            popup.CommandLinks.Add(CreateCommitHistoryCommand(new GitCommandRevertCommit(commit), true, commit.CommitType == GitCommitType.MergeCommit));
          
            return popup;
        }

        private ISelmerelBarCommandLink CreateCommitHistoryCommand(GitCommandBase command, bool beginAGroup = false, bool enabled = true)
        {
            var barCommand = MakeLink(command);
            barCommand.BeginAGroup = beginAGroup;
            // Maps the boolean to the UI tri-state value; only True or False is used here, never a
            // default.
            barCommand.Enabled = enabled ? UserInterface.Enums.SelmerelDefaultableBoolean.True : UserInterface.Enums.SelmerelDefaultableBoolean.False;
            return barCommand;
        }
    }
}
