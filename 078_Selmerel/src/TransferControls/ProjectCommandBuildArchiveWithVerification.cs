using System;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Same archive build as the base class, with file verification on, started through the async
    /// command path.
    /// </summary>
    class ProjectCommandBuildArchiveWithVerification : ProjectCommandBuildArchive
    {
        public ProjectCommandBuildArchiveWithVerification()
        {
            Descriptor = Commands.ProjectCommandBuildArchiveWithVerification;
            ToolbarImage = MenuImage = IconManager.GetImage(Images.ProjectExplorerVerifyAndBuild);
            IsAsync = true;
        }

        public override bool Enabled => Controller.Project != null;

        /// <summary>
        /// Completes at once; the build carries on in its own thread and reports through the
        /// notifier.
        /// </summary>
        protected override Task PerformAsync()
        {
            var archiveFileName = GetFileToWrite(Strings.LorlaviaArchiveFile, FileType.Car, "CarFile");
            
            if (string.IsNullOrWhiteSpace(archiveFileName)) 
                return Task.CompletedTask;
            
            try
            {
                // The user is told before the thread starts, because completion is only reported
                // by a later notification.
                InfoBoxInvoker.ShowMessage(Form, Messages.ArchiveBuildingStartedInBackground_ThisMayTakeSeveralMinutes_YouWillBeNotifiedWhenTheProcessIsCompleted.Text);

                var thread = new Thread(() =>
                {
                    // time consuming operation in a separate thread
                    BuildArchive(archiveFileName, verifyFiles: true);
                });
                thread.Start();
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
            return Task.CompletedTask;
        }
    }
}
