/*
 * Exports the list of the open lineage window to Excel, as a command named
 * GridViewCommandExportToExcel that uses one Excel icon for menu and toolbar.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class LineageGridCommandExportToExcel
        : LineageCommandBase
    {
        public LineageGridCommandExportToExcel()
        {
            Name = "GridViewCommandExportToExcel";
            Descriptor = Localization.Localizable.Commands.LineageGridExportToExcel;
            var menuImageSource = IconManager.GetImage(Localizable.Images.Excel16);
            MenuImage = menuImageSource;
            ToolbarImage = menuImageSource;
        }

        public override bool PopupEnabled
        {
            // The popup entry is always offered, whatever the state of the document.
            get => true;
        }

        protected override void Perform()
        {
            var window = (DocumentWindowLineageWpf)GetOpenLineageWindow();
            // Without an open lineage window the command does nothing, so it can run from the
            // popup at any time.
            if (window != null)
            {
                window.LineageImpactList.ExportToExcel();
            }
        }
    }
}
