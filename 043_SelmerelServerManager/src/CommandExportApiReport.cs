/*
 * Defines the export command for the API statistics report, giving it a localized descriptor, an
 * export icon shared by toolbar and menu, and asynchronous execution.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class CommandExportApiReport : CommandBase
    {
        public ApiStatReportingControl Control { get; set; }

        public CommandExportApiReport()
        {
            Descriptor = Localizable.Commands.ApiStatReportControlExport;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Export);
            IsAsync = true;
        }
    }
}
