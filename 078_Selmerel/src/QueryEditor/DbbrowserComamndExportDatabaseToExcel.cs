/*
 * Exports all tables of the selected database as Excel files, which the base class writes as XLSX.
 * The command is offered in the popup only when the licensed package includes the Excel
 * destination item.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using ToolbarIcon = System.Windows.Media.ImageSource;

namespace Selmerel.QueryEditor
{
    internal class DbbrowserComamndExportDatabaseToExcel : DbbrowserComamndExportDatabaseBase
    {
        public DbbrowserComamndExportDatabaseToExcel()
        {
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.ExportToExcel16);
            Descriptor = Localizable.Commands.DbBrowserCommandExportDatabaseToExcelFiles;
        }

        public override bool PopupEnabled =>
            base.PopupEnabled && JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed(
                "ExcelDest");

        protected override FileType FileTypes => FileType.Excel;
    }
}
