/*
 * Resumes a paused workflow job on the server after confirmation, reloads the list, then reports
 * the original and returned job ids. It uses the same message text as the rerun command.
 */
namespace Selmerel.ServerManager
{
    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using Selmerel.Core;
    using Selmerel.Localization;
    using Selmerel.WindowsControls;

    public class ServerJobListCommandResumeSelected : ServerJobListCommandBase
    {
        public ServerJobListCommandResumeSelected()
        {
            Descriptor = Localizable.Commands.ServerJobListCommandResumeSelected;
            var image = IconManager.GetImage(Localizable.Images.ResumeJob);
            MenuImage = image;
            ToolbarImage = image;
            IsAsync = true;
        }

        public override bool PopupEnabled
        {
            get
            {
                // Only Workflow jobs qualify: ProcessType is compared with the name string of
                // ServerJobType.Workflow, and NotEndpointAsyncJob must be true.
                if (JobListGrid.SelectedItems.Count == 1 &&
                    CurrentJobInfo is not null &&
                    CurrentJobInfo.ProcessType == nameof(ServerJobType.Workflow) &&
                    NotEndpointAsyncJob())
                {
                    // Only Paused and Paused_HoldingFutureJobs allow a resume, and the server
                    // check runs after the status test.
                    return (CurrentJobInfo.Status == JobStatus.Paused.GetDescription() ||
                        CurrentJobInfo.Status == JobStatus.Paused_HoldingFutureJobs.GetDescription()) &&
                        !IsServerDown();
                }

                return false;
            }
        }

        public override bool Enabled
        {
            get
            {
                return PopupEnabled;
            }
        }

        protected override async Task PerformAsync()
        {
            try
            {
                // Declining the confirmation skips the call. An exception from the confirmation,
                // the resume or the reload goes to HandleServerException.
                if (IsConfirmed(Form, string.Format("Are you sure you wish to resume job {0}?", CurrentJobInfo.Id)))
                {
                    var idBefore = CurrentJobInfo.Id;
                    // ResumeJobAsync returns a job id, which the message shows beside the id saved
                    // just above.
                    var jobId = await ServerProxyAsync.ResumeJobAsync(CurrentJobInfo.Id, parentId: 0);
                    await JobInfoListControl.ApplyFilterAsync(true);
                    InfoBoxWPF.ShowMessage(string.Format(Localizable.Messages.JobP0Restarted_NewJobIdP1.Text, idBefore, jobId));
                }
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
