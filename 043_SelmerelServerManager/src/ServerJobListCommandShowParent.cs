/*
 * Toggles the IsParentChecked flag of the job list filter and reloads the list, as a checkable
 * command in the ParentJob check group whose check mirrors that flag. The flag is flipped before
 * ApplyFilterAsync and flipped back when the filter reports that it was not applied or an
 * exception is thrown. The command is disabled while an advanced search is applied or IsServerDown
 * is true.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerJobListCommandShowParent : ServerJobListCommandBase
    {
        public ServerJobListCommandShowParent()
        {
            Descriptor = new LocalizableCommand
            {
                MenuItemText = Localizable.Menu.ShowParentJobs
            };

            IsCheckable = true;
            CheckGroupName = "ParentJob";
            var image = IconManager.GetImage(Localizable.Images.ParentJob);
            MenuImage = image;
            ToolbarImage = image;
            IsAsync = true;
        }

        public override bool Checked
        {
            get
            {
                return JobInfoListControl.JobListFilter.IsParentChecked;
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
            var isFilterApplied = false;
            try
            {
                // The flag is flipped first so ApplyFilterAsync runs with the new value; the
                // result then decides whether the change stays.
                JobInfoListControl.JobListFilter.IsParentChecked = !JobInfoListControl.JobListFilter.IsParentChecked;
                JobInfoListControl.GetScrollViewerCached()?.ScrollToTop();
                var naviagtionText = JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text;
                isFilterApplied = await JobInfoListControl.ApplyFilterAsync(true);
                // The heading text saved just before the reload is restored here.
                JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text = naviagtionText;
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }

            // A second negation restores the value from before the click; isFilterApplied is still
            // false after a failure or an exception.
            if (!isFilterApplied)
                JobInfoListControl.JobListFilter.IsParentChecked = !JobInfoListControl.JobListFilter.IsParentChecked;
        }
    }
}
