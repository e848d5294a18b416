/*
 * A job-list command that terminates every selected job after a single confirmation. It is enabled
 * when the current job is Running, Queued or Hibernated, NotEndpointAsyncJob passes and the server
 * is up, and the check always runs on the grid's dispatcher thread. PerformAsync copies the
 * selection, builds a singular or plural prompt, and terminates the jobs one by one. After each
 * job it reapplies the list filter and keeps the list heading as it was.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerJobListCommandTerminateSelected : ServerJobListCommandBase
    {
        public ServerJobListCommandTerminateSelected()
        {
            Descriptor = Localizable.Commands.ServerJobListCommandTerminateSelected;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Stop16);
            IsAsync = true;
        }

        public override bool PopupEnabled
        {
            get
            {
                // With no grid or no dispatcher the state cannot be checked, so the command
                // reports disabled.
                var dispatcher = JobListGrid?.Dispatcher;
                if (dispatcher == null) return false;

                if (dispatcher.CheckAccess())
                {
                    var result = CurrentJobInfo != null &&
                                 NotEndpointAsyncJob() &&
                                 CurrentJobInfo.Status is "Running" or "Queued" or "Hibernated";
                    return result && !IsServerDown();
                }

                // When called off the UI thread, the getter calls itself synchronously on the
                // dispatcher thread, where CheckAccess then succeeds and the real check runs.
                return dispatcher.Invoke(() => PopupEnabled);
            }
        }

        /// <summary>
        /// Enabled reuses the popup rule, so the menu and toolbar states always agree.
        /// </summary>
        public override bool Enabled => PopupEnabled;

        protected override async Task PerformAsync()
        {
            try
            {
                // ToList takes a fixed copy, so the loop works on the original selection even if
                // the list changes during the refreshes.
                var selectedJobs = JobInfoListControl?.GetSelectedJobInfos()?.ToList();
                // A null control, a null result or an empty selection all return without
                // prompting.
                if (selectedJobs is not { Count: > 0 }) return;

                // For example, one selected job gives a prompt naming its Id, and three selected
                // jobs give "terminate 3 selected jobs".
                var plural = selectedJobs.Count == 1
                    ? $"Are you sure you wish to terminate job {selectedJobs[0].Id}?"
                    : $"Are you sure you wish to terminate {selectedJobs.Count} selected jobs?";

                if (!IsConfirmed(Form, plural)) return;

                foreach (var job in selectedJobs)
                {
                    ServerProxy.TerminateJob(job.Id, null);

                    // The heading text is captured before the refresh and written back afterwards,
                    // so whatever the refresh puts there is replaced by the previous title.
                    var currentHeading = JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text;
                    // The refresh runs inside the loop, so N selected jobs cause N list reloads.
                    await JobInfoListControl.ApplyFilterAsync(true);
                    JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text = currentHeading;
                }
            }
            catch (Exception e)
            {
                HandleServerException(e);
            }
        }
    }
}
