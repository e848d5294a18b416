/*
 * A job-list command that stops one running or queued job after the user confirms, then reloads
 * the list. PopupEnabled turns it on only for a single selected row whose current job is Running
 * or Queued while the server is reachable. PerformAsync stops the current job and refetches the
 * control's job list with its existing filter, and any failure goes to HandleServerException.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerJobListCommandStopRealTimeJob : ServerJobListCommandBase
    {
        public ServerJobListCommandStopRealTimeJob()
        {
            Descriptor = Localizable.Commands.ServerJobListCommandStopRealTimeJob;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Stop16);
            IsAsync = true;
        }

        public override bool PopupEnabled
        {
            get
            {
                // Both checks are needed: a multi-row selection or a missing current job keeps the
                // command off before the status is read.
                if (JobListGrid.SelectedItems.Count == 1 && CurrentJobInfo != null)
                {
                    if (CurrentJobInfo.Status == "Running" || CurrentJobInfo.Status == "Queued")
                    {
                        return !IsServerDown();
                    }
                }

                return false;
            }
        }

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
            try
            {
                if (IsConfirmed(Form, $"Are you sure you wish to pause job {CurrentJobInfo.Id}?"))
                {
                    await ServerProxyAsync.StopJobAsync(CurrentJobInfo.Id);
                    // The list is refetched with the control's existing filter, so the user's
                    // filtering is kept while the job's status is reloaded.
                    JobInfoListControl.JobInfos = await ServerProxyAsync.GetJobInfosAsync(JobInfoListControl.JobListFilter);
                }
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
