using System;
using System.Threading;
using System.Windows;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Builds an archive of the whole project in the background, writing its progress to the output
    /// pane.
    /// </summary>
    class ProjectCommandBuildArchive : ProjectExplorerCommandVirtulizationBase
    {
        public ProjectCommandBuildArchive()
        {
            Descriptor = Commands.ProjectCommandBuildArchive;
            ToolbarImage = MenuImage = IconManager.GetImage(Images.ProjectExplorerBuildArchive);
        }

        protected override void Perform()
        {
            var archiveFileName = GetFileToWrite(Strings.LorlaviaArchiveFile, FileType.Car, "CarFile");
            // An empty path means the user cancelled.
            if (string.IsNullOrWhiteSpace(archiveFileName)) return;
            try
            {
                var thread = new Thread(() =>
                {
                    // time consuming operation in a separate thread
                    BuildArchive(archiveFileName);
                });
                thread.Start();
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }

        /// <summary>
        /// Also used by the verification subclass. It runs on a worker thread, so output-pane and
        /// dialog calls happen from that thread.
        /// </summary>
        protected void BuildArchive(string archiveFileName, bool verifyFiles=false)
        {
            var outputWindow = IdeManager.Instance.OutputWindow;
            
            outputWindow.MakeActive("Archive Builder");
            outputWindow.Clear("Archive Builder");
            
            try
            {
                // The null document path builds the whole project; the callback streams build
                // messages into the pane.
                var errInfo = LorlaviaArchive.Build(Controller.ProjectFilePath, archiveFileName,null, verifyFiles, (sender, args) =>
                {
                    outputWindow.Add("Archive Builder", args.Message, args.Severity);
                });
                Notifier.Instance.Notify(errInfo.Message, Strings.ArchiveBuild);
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e, Messages.ErrorBuildingLorlaviaArchive.Text + e.Message);
            }
        }
    }
}
