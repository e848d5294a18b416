/*
 * Builds the right-click menu for a branch node in a Git branch tree. BuildPopupMenu picks the
 * remote or local menu by node type and returns null for any other node. Each menu it builds is
 * registered with the bar manager before it is returned. Every item wraps a Git command built with
 * the node's text as the branch name.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.BarControls;
using System.Windows;
using System.Windows.Controls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class GitBranchesMenuBuilder : ToolBarBuilderBase
    {
        private IGitController GitController => JaldaLinContext.GitController;

        public PopupMenuBase BuildPopupMenu(TreeViewItem item)
        {
            var menu = item is GitLocalBranchNode localBranchNode
                ? BuildLocalBranchMenu(localBranchNode)
                : item is GitRemoteBranchNode remoteBranchNode
                    ? BuildRemoteBranchMenu(remoteBranchNode)
                    : null;

            if (menu is null)
                return null;

            IdeManager.BarManager.PopupMenus.Add(menu);
            return menu;
        }

        /// <summary>
        /// Remote branches get only checkout, delete and history. Checkout and delete take true
        /// here, where the local menu passes false.
        /// </summary>
        private PopupMenuBase BuildRemoteBranchMenu(GitRemoteBranchNode remoteBranchNode)
        {
            var menu = PopupMenuBase.CreateInstance("GitRemoteBranchMenu", IdeManager);

            menu.CommandLinks.Add(CreateTreeCommand(new GitCommandCheckoutBranch(remoteBranchNode.Text, true)));
            menu.CommandLinks.Add(CreateTreeCommand(new GitCommandDeleteBranch(remoteBranchNode.Text, true)));
            menu.CommandLinks.Add(CreateTreeCommand(new GitCommandViewBranchHistory(remoteBranchNode.Text)));

            return menu;
        }

        private PopupMenuBase BuildLocalBranchMenu(GitLocalBranchNode localBranchNode)
        {
            var menu = PopupMenuBase.CreateInstance("GitLocalBranchMenu", IdeManager);

            menu.CommandLinks.Add(CreateTreeCommand(new GitCommandCheckoutBranch(localBranchNode.Text, false)));
            menu.CommandLinks.Add(CreateTreeCommand(new GitCommandRenameBranch(localBranchNode.Text)));
            menu.CommandLinks.Add(CreateTreeCommand(new GitCommandDeleteBranch(localBranchNode.Text, false)));
            menu.CommandLinks.Add(CreateTreeCommand(new GitCommandMergeBranch(localBranchNode.Text)));
            menu.CommandLinks.Add(CreateTreeCommand(new GitCommandViewBranchHistory(localBranchNode.Text)));
            menu.CommandLinks.Add(CreateTreeCommand(new GitCommandNewBranch(localBranchNode.Text)));

            // The open-in-explorer item appears only for the current branch, after a separator set
            // through BeginAGroup.
            if (IsCurrentBranch(localBranchNode.Text))
            {
                menu.CommandLinks.Add(CreateTreeCommand(new GitCommandOpenInFileExplorer(), true));
            }

            return menu;
        }

        private ISelmerelBarCommandLink CreateTreeCommand(GitCommandBase command, bool beginAGroup = false)
        {
            var checkout = MakeLink(command);
            checkout.BeginAGroup = beginAGroup;
            return checkout;
        }

        /// <summary>
        /// string.Equals compares ordinally and by case, so a current branch "main" does not match
        /// a node "Main". A null current branch matches no named node.
        /// </summary>
        private bool IsCurrentBranch(string branch)
        {
            return string.Equals(GitController.GetCurrentBranch(), branch);
        }
    }
}
