/*
 * Toolbar strip for the changes view that shows the current branch and the number of outgoing
 * commits beside its command buttons. RefreshView reads both values from the shared Git controller
 * and recomputes which commands are enabled. ClearView empties the labels for when no repository
 * is open, but it still recomputes the commands. The owning changes browser decides which of the
 * two to call.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using System.Text;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor
{
    public partial class GitChangesToolbarControlWPF : BaseUserControlWPF
    {
        public GitChangesToolbarControlWPF()
        {
            InitializeComponent();
            BuildToolbar();
            SetBranchLabelTooltip(string.Empty);
        }

        private static IGitController GitController => JaldaLinContext.GitController;

        public void RefreshView()
        {
            RefreshToolbar();
            RefreshCurrentBranch();
            RefreshPendingCommits();
        }
        
        public void ClearView()
        {
            RefreshToolbar();
            branchLabelName.Content  = string.Empty;
            commitCountLabel.Content = string.Empty;
            SetBranchLabelTooltip(string.Empty);
        }

        private void BuildToolbar()
        {
            var builder = new GitChangesToolbarBuilder();
            // Registers the toolbar commands with this control as their context, then sets their
            // first enabled state.
            builder.BuildBrowserToolbar(this.selmerelToolbar1, this);
            RefreshToolbar();
        }
        
        private void RefreshCurrentBranch()
        {
            var currentBranch = GitController.GetCurrentBranch();

            branchLabelName.Content = GetBranchLabelText(currentBranch);
            // The tooltip holds the bare branch name, while the label holds the prefixed text.
            SetBranchLabelTooltip(currentBranch);
        }

        private void RefreshPendingCommits()
        {
            // Displays the raw count with no prefix; for example, 3 outgoing commits shows "3".
            commitCountLabel.Content = GitController.GetOutgoingCommitsCount().ToString();
        }

        private void RefreshToolbar()
        {
            IdeManager.Instance.RefreshEnabledDisabled(this.selmerelToolbar1.CommandLinks);
        }

        private void SetBranchLabelTooltip(string branchName)
        {
            branchLabelName.ToolTip = branchName;
        }

        /// <summary>
        /// Produces the localized label text, then ": ", then the branch name; for a branch named
        /// main, the text ends in ": main".
        /// </summary>
        private string GetBranchLabelText(string branchName)
        {
            StringBuilder text = new StringBuilder();
            text.Append(Localizable.Strings.GitBranch);
            text.Append(":");
            text.Append(" ");
            text.Append(branchName);
            return text.ToString();
        }
    }
}
