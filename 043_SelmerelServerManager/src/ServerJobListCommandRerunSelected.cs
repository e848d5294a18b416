/*
 * Reruns one finished, paused or failed job on the server and reports the new job id. Enablement
 * is worked out in ShouldPopupEnable, which both PopupEnabled and Enabled use. PerformAsync asks
 * for confirmation, calls RerunJobAsync with parent id 0, reloads the list, and then shows a
 * message with the old and new ids.
 */
namespace Selmerel.ServerManager
{
    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using Selmerel.Core;
    using Selmerel.Localization;
    using Selmerel.WindowsControls;

    public class ServerJobListCommandRerunSelected : ServerJobListCommandBase
    {
        public ServerJobListCommandRerunSelected()
        {
            Descriptor = Localizable.Commands.ServerJobListCommandRerunSelected;
            var image = IconManager.GetImage(Localizable.Images.Rerun);
            MenuImage = image;
            ToolbarImage = image;
            IsAsync = true;
        }

        public override bool PopupEnabled
        {
            get
            {
                return ShouldPopupEnable();
            }
        }

        public override bool Enabled
        {
            get
            {
                return PopupEnabled;
            }
        }

        private bool ShouldPopupEnable()
        {
            // This precondition needs a single selection, a current job, and NotEndpointAsyncJob
            // to be true; if any of these fails, the method returns false without checking status
            // or the server.
            if (JobListGrid.SelectedItems.Count == 1 &&
                CurrentJobInfo is not null &&
                NotEndpointAsyncJob())
            {
                // Only the six listed statuses qualify, and Queued and Running are not among them.
                // The server check is made only after a status has matched.
                return (CurrentJobInfo.Status == JobStatus.Completed.GetDescription() ||
                    CurrentJobInfo.Status == JobStatus.AbortedByUser.GetDescription() ||
                    CurrentJobInfo.Status == JobStatus.Paused.GetDescription() ||
                    CurrentJobInfo.Status == JobStatus.Paused_HoldingFutureJobs.GetDescription() ||
                    CurrentJobInfo.Status == JobStatus.Completed_JobHasRecordErrors.GetDescription() ||
                    CurrentJobInfo.Status == JobStatus.TerminatedDueToError.GetDescription()) &&
                    !IsServerDown();
            }

            return false;
        }

        protected override async Task PerformAsync()
        {
            try
            {
                // Declining the confirmation returns before any server call.
                if (!IsConfirmed(Form, string.Format("Are you sure you wish to rerun job {0}?", CurrentJobInfo.Id)))
                {
                    return;
                }

                // The original id is held in a local before the reload. For job 41 rerun as job
                // 57, the message is formatted with 41 and 57.
                var idBefore = CurrentJobInfo.Id;
                var jobId = await ServerProxyAsync.RerunJobAsync(CurrentJobInfo.Id, parentId: 0);
                // The list is reloaded before the message box is shown, so the new job can already
                // be listed while the message is on screen.
                await JobInfoListControl.ApplyFilterAsync(true);
                InfoBoxWPF.ShowMessage(string.Format(Localizable.Messages.JobP0Restarted_NewJobIdP1.Text, idBefore, jobId));
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
