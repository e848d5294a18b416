/*
 * Toolbar button that resets the API report's date filter to the combo's first entry and reloads
 * the report. It keeps the report control it was built with, while the combo reference is a public
 * field that must be assigned separately before any click reaches it.
 */
using QuaneniaSoftware.UIStudio.Bar;

using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.ServerManager
{
    public class ToolbarButtonClearFilterApiReport : BarButtonCommand
    {
        public ToolBarButtonGenericDateRangeCombo ToolBarButtonGenericDateRangeCombo;
        public ApiStatReportingControl Control { get; set; }
        public ToolbarButtonClearFilterApiReport(ApiStatReportingControl control) : base(@"ClearFilter", @"ClearFilter", Selmerel.Localization.Localizable.Menu.Go, -1)
        {
            this.Control = control;
            Category = "ApiReporting";
            Text = Localizable.Strings.ClearFilter;            
            Image = IconManager.GetImage(Localizable.Images.ClearDateFilterBlue);
            Click += ToolbarButtonClearApiReport_Click;
            ToolTipEnabled = true;
            this.ToolTipText = Localizable.Strings.ClearFilter;
        }

        private async void ToolbarButtonClearApiReport_Click(object sender, BarCommandLinkEventArgs e)
        {
            // Nothing happens when the range is already All, so no reload is issued.
            if (this.Control.DateRange != Selmerel.Core.DateRangeType.All)
            {
                try
                {
                    // Resetting the combo to its first entry happens before the reload, so the
                    // combo's own change handling runs ahead of ApplyFilterAsync.
                    this.ToolBarButtonGenericDateRangeCombo.SelectedIndex = 0;                 
                    await this.Control.ApplyFilterAsync();                    

                }
                catch (Exception exc)
                {
                    ServerCommandBase.HandleServerException(exc);
                }
            }
        }
    }
}
