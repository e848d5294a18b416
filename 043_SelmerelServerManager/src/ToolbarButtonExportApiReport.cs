/*
 * Toolbar button that asks the user for a target file and has the API report control export to
 * Excel there. GetFilePath offers a save dialog for .xlsx or any file, starting in the folder of
 * the last path saved under the API_DATA default, and stores the newly chosen path for next time.
 */
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using Selmerel.Core;


namespace Selmerel.ServerManager
{
    public class ToolbarButtonExportApiReport : BarButtonCommand
    {
        private ApiStatReportingControl Control;
        /// <summary>
        /// Key under which DefaultManager remembers the last export path between uses.
        /// </summary>
        private const string _DefaultPathTag = "API_DATA";

        public ToolbarButtonExportApiReport(ApiStatReportingControl control) : base(@"ApiReporting", @"ExportReport", Selmerel.Localization.Localizable.Menu.Go, -1)
        {
            this.Control = control;
            Category = "ApiReporting";
            Text = Localizable.Strings.Export;
            Image = IconManager.GetImage(Localizable.Images.ExportBlue);
            Click += ToolbarButtonExportApiReport_Click; ;
            ToolTipEnabled = true;
            this.ToolTipText = Localizable.Strings.ExportLogs;
        }

        private void ToolbarButtonExportApiReport_Click(object sender, BarCommandLinkEventArgs e)
        {
            try
            {
                var filePath = GetFilePath();
                // A null path means the dialog was cancelled or returned an empty path, so no
                // export runs.
                if (filePath != null) Control.CommandExportToExcel(filePath);
            }
            catch (Exception exc)
            {
                InfoBox.ShowError(exc);
            }
        }
        private string GetFilePath()
        {
            var saveFileDialog = new FileSelectionDialog(FileTypes.Xlsx | FileTypes.All, FileUsage.Write, string.Empty,false,null);
            string @default = DefaultManager.GetDefault(_DefaultPathTag);

            // A stored path is used only if it is non-empty and passes Common.IsFilePathValid;
            // otherwise the dialog keeps its own starting folder.
            if (!string.IsNullOrEmpty(@default) && Common.IsFilePathValid(@default))
                saveFileDialog.InitialDirectory = FilePath.GetDirectoryName(@default, true);

            if (saveFileDialog.Show() != System.Windows.Forms.DialogResult.OK || string.IsNullOrEmpty(saveFileDialog.FilePath)) return null;

            // The default is updated only after a confirmed, non-empty choice.
            DefaultManager.SetDefault(_DefaultPathTag, saveFileDialog.FilePath);
            return saveFileDialog.FilePath;
        }
    }
}
