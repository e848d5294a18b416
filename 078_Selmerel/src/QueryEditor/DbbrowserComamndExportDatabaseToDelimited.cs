/*
 * Exports all tables of the selected database as delimited files, which the base class writes as
 * CSV. The command appears in the popup only when the current license package includes the
 * delimited destination item.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using ToolbarIcon = System.Windows.Media.ImageSource;

namespace Selmerel.QueryEditor
{
    internal class DbbrowserComamndExportDatabaseToDelimited : DbbrowserComamndExportDatabaseBase
    {
        public DbbrowserComamndExportDatabaseToDelimited()
        {
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.ExportToCSV16);
            Descriptor = Localizable.Commands.DbBrowserCommandExportDatabaseToDelimitedFiles;
        }
        
        public override bool PopupEnabled =>
            base.PopupEnabled && JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed(
                "DelimitedDest");
        
        protected override FileType FileTypes => FileType.Delimited;
    }
}
