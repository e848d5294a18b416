/*
 * Toggles the job list between the current user's jobs and all jobs, as a checkable command in the
 * JobMode check group. PerformAsync switches both the filter's user and the list Mode, scrolls to
 * the top, and reapplies the filter. If the filter is not applied, or an exception occurs, Mode
 * goes back to its previous value. The command is disabled while an advanced search is applied or
 * IsServerDown is true.
 */
namespace Selmerel.ServerManager
{
    using System;
    using System.Threading.Tasks;
    using Selmerel.Core;
    using Selmerel.Localization;
    using Selmerel.WindowsControls;

    public class ServerJobListCommandShowMine : ServerJobListCommandBase
    {
        public ServerJobListCommandShowMine()
        {
            Descriptor = new LocalizableCommand
            {
                MenuItemText = Localization.Localizable.Menu.ShowMyOrAllJobs
            };

            IsCheckable = true;
            CheckGroupName = "JobMode";
            var image = IconManager.GetImage(Localizable.Images.ShowAllJobs);

            MenuImage = image;
            ToolbarImage = image;
            IsAsync = true;
        }

        public override bool Checked
        {
            get
            {
                // Checked follows Mode, which PerformAsync changes before the reload and may
                // restore after it.
                return JobInfoListControl.Mode == JobInfoListControlWPF.JobInfoListMode.MyJobs;
            }
        }

        public override bool PopupEnabled
        {
            get
            {
                return !JobInfoListControl.JobListFilter.IsAdvanceSearchApplied && !IsServerDown();
            }
        }

        protected override async Task PerformAsync()
        {
            // The previous Mode is saved so it can be restored if the reload does not take effect.
            var existingFilter = JobInfoListControl.Mode;
            var isFilterApplied = false;
            try
            {
                var jobListFilter = JobInfoListControl.JobListFilter;

                if (JobInfoListControl.Mode == JobInfoListControlWPF.JobInfoListMode.AllJobs)
                {
                    // MyJobs filters by a UserInfo built from the client's current user name;
                    // switching back to AllJobs sets FilterUser to null.
                    jobListFilter.FilterUser = new UserInfo(JaldaLinContext.Client.UserContext.Name);
                    JobInfoListControl.Mode = JobInfoListControlWPF.JobInfoListMode.MyJobs;
                }
                else
                {
                    jobListFilter.FilterUser = null;
                    JobInfoListControl.Mode = JobInfoListControlWPF.JobInfoListMode.AllJobs;
                }

                // The list scrolls to the top before the reload; if there is no cached scroll
                // viewer, this step is skipped.
                JobInfoListControl.GetScrollViewerCached()?.ScrollToTop();
                var naviagtionText = JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text;
                isFilterApplied = await JobInfoListControl.ApplyFilterAsync(true);
                // The heading text saved above is written back after the reload.
                JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text = naviagtionText;
            }
            catch (Exception caughtException)
            {
                HandleServerException(caughtException);
            }

            // isFilterApplied stays false when ApplyFilterAsync throws, so this line also undoes
            // the mode change after an error.
            if (!isFilterApplied)
                JobInfoListControl.Mode = existingFilter;
        }
    }
}
