/*
 * Drop-down list on the Regression toolbar that filters a regression results window by result
 * type. The constructor fills the list with localized menu texts and selects the first entry. When
 * the user picks an entry, the handler maps its text to a DataflowRegressionResultTypes value and
 * sets the window's FilterRegressionResultType, or null for the All entry. A private flag mutes
 * that handler while code changes the selection itself, in FillCombo and Reset. Enabled follows
 * whether the client has a current server with a name.
 */
using System;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class ToolBarButtonRegressionResultStatusFilter : UiBarComboBoxCommand, IToolbarControl
    {
        private readonly ToolbarRegressionResultCombo _toolbarRegressionResultCombo;

        public ToolBarButtonRegressionResultStatusFilter(DocumentWindowRegressionResultsWpf documentWindowRegressionResults)
            :base("Regression", "RegressionResultStatus", Localizable.Menu.RegressionResultStatus)
        {
            _toolbarRegressionResultCombo = new ToolbarRegressionResultCombo(this);
            DocumentWindowRegressionResults = documentWindowRegressionResults;
            Style = SelmerelBarComboBoxCommandStyle.DropDownList;
            SelectedIndexChanged += combo_SelectedIndexChanged;
            ToolTipEnabled = true;
            ToolTipText = "Regression Result Filter";
            // Runs after the handler is attached, so FillCombo depends on _ModifiedByRefresh to
            // keep its initial selection from applying a filter.
            FillCombo();
        }

        /// <summary>
        /// Nested command returned by Command; it stores the combo and overrides nothing here.
        /// </summary>
        private class ToolbarRegressionResultCombo: RegressionCommandsBase
        {
            private readonly ISelmerelBarComboBoxCommand _barComboBoxCommand;
            public ToolbarRegressionResultCombo(ISelmerelBarComboBoxCommand barComboBox)
            {
                _barComboBoxCommand = barComboBox;
            }
        }

        /// <summary>
        /// Clears the window's filter directly and selects the All entry while the flag is set, so
        /// the selection change does not reach the handler. The owning toolbar buttons call this
        /// before clearing or reloading results.
        /// </summary>
        public void Reset()
        {
            _ModifiedByRefresh = true;
            DocumentWindowRegressionResults.FilterRegressionResultType = null;
            SelectedIndex = Items.IndexOf(Localizable.Menu.AllRegressionResults);
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// True while code, not the user, changes SelectedIndex; combo_SelectedIndexChanged returns
        /// at once while it is set.
        /// </summary>
        private bool _ModifiedByRefresh;

        private DocumentWindowRegressionResultsWpf DocumentWindowRegressionResults { get; set; }

        public override ICommand Command
        {
            get { return _toolbarRegressionResultCombo; }
            set { throw new NotSupportedException(); }
        }

        private void FillCombo()
        {
            Items.Clear();
            var menu = Localizable.Menu;
            Items.Add(menu.AllRegressionResults);
            Items.Add(menu.IdenticalRegressionResults);
            Items.Add(menu.DifferentErrorInfoRegressionResults);
            Items.Add(menu.ActionsAddedToCurrentRegressionResults);
            Items.Add(menu.ActionRemovedFromCurrent);
            Items.Add(menu.BaselineResultNotGeneratedRegressionResults);
            Items.Add(menu.CurrentResultNotGeneratedRegressionResults);
            Items.Add(menu.ActionStructureDifferentRegressionResults);
            Items.Add(menu.DataDifferentRegressionResults);

            // Guarded so this initial selection does not run the handler or touch the window's
            // filter.
            _ModifiedByRefresh = true;
            SelectedIndex      = 0; //This is a hardcoded item to display All Regression Results
            _ModifiedByRefresh = false;
        }

        private void combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_ModifiedByRefresh)
                    return;

                // The finally block resets the cursor in every case, including the early return
                // when the flag is set.
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                var regressionResultType = ((Selmerel.UserInterface.WPFWrappers.Commands.WPFBarComboBoxCommand)sender).SelectedItem.ToString();
                var regressionResultTypeSelectedForFiltering =
                    GetRegressionResultStatusForMenuText(regressionResultType);

                // The All text maps to null, meaning no filter; any other text goes through the
                // lookup. For example, choosing the DataDifferent text sets
                // DataflowRegressionResultTypes.DataDifferent.
                DocumentWindowRegressionResults.FilterRegressionResultType =
                    regressionResultType == Localizable.Menu.AllRegressionResults
                        ? null
                        : regressionResultTypeSelectedForFiltering;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Compares the text against each localized menu string in turn and returns the matching
        /// type. Unmatched text, including the All entry, falls back to Identical, which is why the
        /// caller handles All before using this result.
        /// </summary>
        private DataflowRegressionResultTypes GetRegressionResultStatusForMenuText(string selectedItem)
        {
            if (selectedItem == Localizable.Menu.IdenticalRegressionResults)
                return DataflowRegressionResultTypes.Identical;

            if (selectedItem == Localizable.Menu.DifferentErrorInfoRegressionResults)
                return DataflowRegressionResultTypes.DifferentErrorInfo;

            if (selectedItem == Localizable.Menu.ActionsAddedToCurrentRegressionResults)
                return DataflowRegressionResultTypes.ActionsAddedToCurrent;

            if (selectedItem == Localizable.Menu.BaselineResultNotGeneratedRegressionResults)
                return DataflowRegressionResultTypes.BaselineResultNotGenerated;

            if (selectedItem == Localizable.Menu.CurrentResultNotGeneratedRegressionResults)
                return DataflowRegressionResultTypes.CurrentResultNotGenerated;

            if (selectedItem == Localizable.Menu.ActionStructureDifferentRegressionResults)
                return DataflowRegressionResultTypes.ActionStructureDifferent;

            if (selectedItem == Localizable.Menu.ActionRemovedFromCurrent)
                return DataflowRegressionResultTypes.ActionRemovedFromCurrent;

            if (selectedItem == Localizable.Menu.DataDifferentRegressionResults)
                return DataflowRegressionResultTypes.DataDifferent;

            return DataflowRegressionResultTypes.Identical;
        }

        public void SetEnabled()
        {
            Enabled = !IsServerDown();
        }

        /// <summary>
        /// A null at any step of Servers, Current or ServerInfo makes the chain null, so a missing
        /// link counts as down, the same as a missing server name.
        /// </summary>
        private bool IsServerDown()
        {
            return JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null;
        }
    }
}
