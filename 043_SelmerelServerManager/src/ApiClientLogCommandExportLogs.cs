/*
 * Command that exports the API log to Excel. It asks for a target path, suggesting a file name
 * built from the current log type, then passes the path to the list control's export. Success or
 * any error is reported in a message box.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.Threading.Tasks;


namespace Selmerel.ServerManager
{
    public class ApiClientLogCommandExportLogs : ApiClientLogCommandBase
    {
        public ApiClientLogCommandExportLogs()
        {
            Descriptor = Localizable.Commands.ApiLogCommandExportLogs;
            var image = IconManager.GetImage(Localizable.Images.ExportExcel);
            MenuImage = image;
            ToolbarImage = image;
            IsAsync = true;
        }

        /// <summary>
        /// Disabled until a list control is attached and while the server is down.
        /// </summary>
        public override bool Enabled => ApiClientLogListControl != null && !IsServerDown();

        public override bool PopupEnabled => Enabled;

        protected async override Task PerformAsync()
        {
            try
            {
                // For example, the log type's description followed by "_Logs" becomes the
                // suggested file name.
                var currentLogType = ApiClientLogListControl.ApiClientLogFilter.LogType.GetDescription();
                var sourceFilename = currentLogType + "_Logs";
                var filepath = GetFileToWrite("Export Logs To Excel", FileType.Excel, "ExportApiLogs", sourceFilename);

                // If no path comes back, nothing is exported and no message is shown.
                if (string.IsNullOrEmpty(filepath)) return;
                await ApiClientLogListControl.ExportApiLogs(filepath);
                InfoBoxWPF.ShowMessage(Localizable.Strings.FileExportedSuccessfully);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
