/*
 * Builds the Git history toolbar from a Limit label, a combo for how many commits to show and a
 * refresh-branch-history command, added in that order, then binds it to the IDE bar manager.
 * Picking a count in the combo parses it and asks the selected Git history document to reload with
 * that many commits. A flag stops the first selection, made while the combo is filled, from
 * starting a reload.
 */
using System;
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.QueryEditor.Git;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;

namespace Selmerel.QueryEditor
{
    public class GitHistoryToolbarBuilder : ToolBarBuilderBase
    {
        #region Public Methods

        public void BuildToolbar(ISelmerelToolBar toolbar)
        {
            var limit = new UiBarLabelCommand("GitHistory", "Limit", Localizable.Strings.Limit);
            AddLink(toolbar.CommandLinks, limit.CreateCommandLink());
            var cmbCommitCount = new ToolBarButtonCommitCountCombo();
            AddLink(toolbar.CommandLinks, cmbCommitCount.CreateCommandLink());
            AddLink(toolbar.CommandLinks, new GitCommandRefreshBranchHistory());
            toolbar.BarManager = IdeManager.BarManager;
        }

        #endregion
    }

    internal sealed class ToolBarButtonCommitCountCombo : WPFBarComboBoxCommand,
        IToolbarControl
    {
        #region Internal Constructors

        private readonly GitCommandHistoryToolbarCommitCountCombo _CommandToolbarCommitCountCombo;

        internal ToolBarButtonCommitCountCombo()
            : base("CommitCount", "CommitCount", Localizable.Menu.CommitCount, true)
        {
            _CommandToolbarCommitCountCombo = new GitCommandHistoryToolbarCommitCountCombo();
            Style = SelmerelBarComboBoxCommandStyle.Normal;
            SelectedIndexChanged += combo_SelectedIndexChanged;
            ToolTipEnabled = true;
            ToolTipText = Localizable.Menu.CommitCount;
            Width = 50;
            FillCombo();
        }
        
        /// <summary>
        /// Always returns the same history command instance, and assignments are ignored.
        /// </summary>
        public override ICommand Command
        {
            get { return _CommandToolbarCommitCountCombo; }
            set { }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Being async void, it catches every failure here and shows it as a toast so nothing
        /// escapes the event.
        /// </summary>
        private async void combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_ModifiedByRefresh)
                {
                    return;
                }

                var gitWindow = IdeManager.Instance.SelectedDocument as DocumentWindowGitHistoryWPF;

                var comboSender = sender as ISelmerelBarComboBoxCommand;
                var selectedValue = comboSender?.SelectedItem?.ToString() ?? string.Empty;
                // A failed parse leaves commitCount at 0: an item whose text is 100 gives 100,
                // while no selection gives 0, which is still passed to RefreshView.
                _ = int.TryParse(selectedValue, out int commitCount);

                // Nothing happens when the active document is not a Git history window.
                if (gitWindow == null)
                {
                    return;
                }

                await gitWindow.RefreshView(commitCount);
            }
            catch (Exception ex)
            {
                Selmerel.WindowsControls.ToastNotification.ShowError(ex);
            }
        }

        private void FillCombo()
        {
            foreach (var option in GitConstants.BranchHistoryDropdownCommitCountOptions)
            {
                Items.Add(option);
            }

            // Set around the initial SelectedIndex so the handler returns early and no reload runs
            // while the toolbar is being built.
            _ModifiedByRefresh = true;
            SelectedIndex = 0;
            _ModifiedByRefresh = false;
        }

        #endregion
    }
}
