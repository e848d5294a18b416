/*
 * Deletes every job selected in the job grid on the server, then reloads the list. The command is
 * enabled only when at least one row is selected, the current job is not Queued, Running,
 * Initializing or Hibernated, and IsServerDown is false; Enabled simply mirrors PopupEnabled.
 * PerformAsync collects the ids of all selected rows into one JobListFilter, sends a single delete
 * request, and reapplies the list filter while keeping the heading text.
 */
namespace Selmerel.ServerManager
{
    using System;
    using System.Threading.Tasks;
    using Selmerel.Core;
    using Selmerel.Localization;
    using Selmerel.WindowsControls;

    public class ServerJobListCommandDeleteSelected : ServerJobListCommandBase
    {
        public ServerJobListCommandDeleteSelected()
        {
            Descriptor = Localizable.Commands.ServerJobListCommandDeleteSelected;
            var image = IconManager.GetImage(Localizable.Images.DeleteSelected);
            MenuImage = image;
            ToolbarImage = image;
            IsAsync = true;
        }

        public override bool PopupEnabled
        {
            get
            {
                // The grid's selection is read directly only on the grid's own dispatcher thread;
                // from any other thread the getter re-runs itself through Dispatcher.Invoke, where
                // CheckAccess then returns true.
                if (JobListGrid?.Dispatcher?.CheckAccess() is true)
                {
                    return JobListGrid.SelectedItems.Count >= 1 &&
                   CurrentJobInfo is not null &&
                   !(CurrentJobInfo.Status is "Queued" or "Running" or "Initializing" or "Hibernated") &&
                   !IsServerDown();
                }

                // If the grid or its dispatcher is null, the chain yields null, the comparison
                // with true fails, and the command is disabled.
                return JobListGrid?.Dispatcher?.Invoke(() => PopupEnabled) is true;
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
            // A job in Terminating state needs a Yes from the user; answering No returns before
            // anything is deleted.
            if (CurrentJobInfo.Status == "Terminating" &&
                !InfoBoxInvoker.ShowYesNo(Form, Localizable.Messages.TheJobselectedisstillrunningAreyousureyouwanttoclearthejobfromthejobqueue.Text))
            {
                return;
            }

            try
            {
                var jobListFilter = new JobListFilter();

                // The delete covers every selected row, not just CurrentJobInfo; each row's
                // DataContext is cast to JobInfo, and a failed cast ends in the catch below.
                foreach (var row in JobListGrid.SelectedRows)
                {
                    jobListFilter.JobIds.Add(((JobInfo)row.DataContext).Id);
                }

                await ServerProxyAsync.DeleteJobInfosAsync(jobListFilter);

                // The heading text is saved before ApplyFilterAsync and written back after it, so
                // the reload leaves the heading as the user saw it.
                var naviagtionText = JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text;
                await JobInfoListControl.ApplyFilterAsync(true);
                JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text = naviagtionText;
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
