/*
 * Toolbar button that reloads the API report through the control's filter, using the control's
 * FlagForRefresh as a shared busy flag. The button's Enabled state mirrors that flag, so it greys
 * out while a reload runs and comes back once the reload ends.
 */
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.ServerManager
{
    public class ToolbarButtonRefreshApiReport : BarButtonCommand
    {
        private ApiStatReportingControl Control;
        public ToolbarButtonRefreshApiReport(ApiStatReportingControl control) : base(@"ApiReporting", @"RefreshReport", Selmerel.Localization.Localizable.Menu.Go, -1)
        {
            this.Control = control;
            Category = "ApiReporting";
            Text = Localizable.Strings.Refresh;
            Image = IconManager.GetImage(Localizable.Images.Refresh16);
            Click += ToolbarButtonShowSearchResultsForServerEvents_Click;
            ToolTipEnabled = true;
            this.ToolTipText = Localizable.Strings.Refresh;
            // The initial enabled state copies the flag at construction; within this class Enabled
            // changes only here and in the click handler.
            this.Enabled = this.Control.FlagForRefresh;
        }

        /// <summary>
        /// A click while the flag is false does nothing.
        /// </summary>
        private async void ToolbarButtonShowSearchResultsForServerEvents_Click(object sender, BarCommandLinkEventArgs e)
        {
            // The flag guards against overlapping refreshes: it is cleared before the reload and
            // set again once the reload finishes.
            if (Control.FlagForRefresh)
            {
                Control.FlagForRefresh = false;
                this.Enabled = Control.FlagForRefresh;
                try
                {
                    await this.Control.ApplyFilterAsync();
                }
                catch (Exception exc)
                {
                    // If the reload throws, the error is reported and the button is enabled again.
                    ServerCommandBase.HandleServerException(exc);
                }
                finally
                {
                    // Restores the flag and the button state in every outcome, success or failure.
                    this.Control.FlagForRefresh = true;
                    this.Enabled = Control.FlagForRefresh;
                }
            }
        }
    }

}
