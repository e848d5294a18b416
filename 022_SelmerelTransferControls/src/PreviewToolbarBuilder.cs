/*
 * Builds the data preview and profiling toolbars and validates typed preview counts. Each builder
 * adds its links, then assigns the shared IDE bar manager to the toolbar. A private factory makes
 * a preview-count text box whose change handler checks the entry in order: empty, not an int,
 * negative, then above the licence maximum. Every rejected entry is reset to the client's preview
 * count; an accepted one is rewritten and stored as a default under a fixed tag.
 */
using System;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.TransferControls
{
    public class PreviewToolbarBuilder : ToolBarBuilderBase
    {
        /// <summary>
        /// Key under which an accepted preview count is saved through DefaultManager.
        /// </summary>
        const string _PreviewCountTag = "PreviewCountTag";

        public void BuildPreviewToolbar(ISelmerelToolBar toolBar)
        {
            // One bar manager instance serves all AddLink calls and is then assigned to the
            // toolbar.
            var barManager = IdeManager.BarManager;

            // Create label
            var label = new ToolBarLabelCommand("DataPreview", 
                "PreviewLabel", Menu.SourceRecordCount, -1);
            label.ToolTipText = Menu.SourceRecordCountWarning;
            label.ToolTipEnabled = true;
            var link = label.CreateCommandLink();
            toolBar.CommandLinks.Add(link);

            // The count box link goes after the label and before the three preview command links.
            var preCountLink = BarTextBoxCommandInstance.GetInstance();
            toolBar.CommandLinks.Add(preCountLink);

            AddLink(toolBar.CommandLinks, typeof (PreviewCommandStop), true, barManager);
            AddLink(toolBar.CommandLinks, typeof (PreviewCommandShowWithMessages), true, barManager);
            AddLink(toolBar.CommandLinks, typeof (PreviewCommandToggleShowErrorDetails), true, barManager);
            toolBar.BarManager = barManager;
        }
        
        public void BuildProfileToolbar(ISelmerelToolBar toolBar)
        {
            var barManager = IdeManager.BarManager;
            AddLink(toolBar.CommandLinks, typeof(PreviewCommandStopStatistics), true, barManager);
            toolBar.BarManager = barManager;
        }

        /// <summary>
        /// The text box starts at the client's current preview count and is 60 wide.
        /// </summary>
        private BarCommandLink CreatePreviewCountCommand()
        {
            var currentPreviewCount = GetDefaultPreviewCount();
            var textBoxCommand = new BarTextBoxCommand("DataPreview", "PreviewCount", Menu.PreviewCount);

            textBoxCommand.Width = 60;
            textBoxCommand.ControlValue = GetDefaultPreviewCount().ToString();
            textBoxCommand.ControlValueChanged += textBox_ControlValueChanged;

            return textBoxCommand.CreateCommandLink();
        }

        /// <summary>
        /// Read fresh on each call, so every reset shows the client's current value.
        /// </summary>
        int GetDefaultPreviewCount()
        {
            return JaldaLinContext.Client.GetPreviewCount();
        }

        void textBox_ControlValueChanged(object sender, EventArgs e)
        {
            // The cast assumes the event is raised by a BarTextBoxCommand.
            var textBoxCommand = (BarTextBoxCommand) sender;

            // A cleared box is quietly refilled rather than reported as an error.
            if (string.IsNullOrEmpty(textBoxCommand.ControlValue))
            {
                textBoxCommand.ControlValue = GetDefaultPreviewCount().ToString();
                return;
            }

            // Checked first so the int.Parse below is only reached with parseable text.
            if (!ValueConverter.IsValueValidForType(textBoxCommand.ControlValue, typeof (int)))
            {
                InfoBox.Show(Messages.PreviewCountValueWasInvalid.Text);
                textBoxCommand.ControlValue = GetDefaultPreviewCount().ToString();
                return;
            }

            var count = int.Parse(textBoxCommand.ControlValue);
            // Zero passes; for example "-5" is rejected and reset.
            if (count < 0)
            {
                InfoBox.Show(Messages.PreviewCountMustBeAPositiveInteger.Text);
                textBoxCommand.ControlValue = GetDefaultPreviewCount().ToString();
                return;
            }

            // A maximum of -1 disables the check; with a maximum of 100, 150 is rejected and 100
            // accepted.
            if (JaldaLinContext.LicenseManager.MaxNumberOfRecordsAllowed != -1 &&
                count > JaldaLinContext.LicenseManager.MaxNumberOfRecordsAllowed)
            {
                string message = "";
                // A restricted trial licence gets the trial-mode wording; any other status gets the
                // plain limit message, both showing the same maximum.
                if (JaldaLinContext.LicenseManager.Status == LicenseStatus.RestrictedTrial)
                {
                    message = string.Format(Messages.PreviewCountIsLimitedToP0RecordsInTrialMode.Text,
                        JaldaLinContext.LicenseManager.MaxNumberOfRecordsAllowed);
                }
                else
                {
                    message = string.Format(Messages.PreviewCountIsLimitedToP0Records.Text,
                        JaldaLinContext.LicenseManager.MaxNumberOfRecordsAllowed);
                }

                InfoBox.Show(message);
                textBoxCommand.ControlValue = GetDefaultPreviewCount().ToString();
                return;
            }

            // Writes back the parsed form, so "007" becomes "7" before it is stored.
            textBoxCommand.ControlValue = count.ToString();
            DefaultManager.SetDefault(_PreviewCountTag, count.ToString());

            var lastPreview = (DataPreviewTabControlWPF)IdeManager.GetDockableWindowInnerControl("DataPreview");
        }
    }
}
