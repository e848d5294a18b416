/*
 * Opens the advanced job search dialog for the job list and applies the chosen filter. The dialog
 * starts from the list's current filter plus health infos fetched from the server. On OK, the
 * command updates the list heading, runs the search, switches between my jobs and all jobs,
 * re-enables the list commands and saves the defaults. The toolbar button shows checked while an
 * advanced search is applied.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerJobListCommandAdvanceSearch: ServerJobListCommandBase
    {

		public ServerJobListCommandAdvanceSearch()
		{
			Descriptor = new LocalizableCommand() { MenuItemText = Localizable.Menu.AdvanceSearch, TooltipText = Localizable.Menu.AdvanceSearch };
            // Checkable with its own check group, so the button can display the Checked state
            // below.
            IsCheckable = true;
            CheckGroupName = "AdvanceSearch";
			var image = IconManager.GetImage("AdvanceSearch");

			MenuImage = image;
			ToolbarImage = image;

            IsAsync = true;
        }

		/// <summary>
		/// Checked follows the list's filter state rather than the last click, so it clears when
		/// the filter no longer carries an advanced search.
		/// </summary>
		public override bool Checked => JobInfoListControl.JobListFilter.IsAdvanceSearchApplied;

        public override bool PopupEnabled => !IsServerDown();

        protected override async Task PerformAsync()
        {
            try
            {
                FormJobGridAdvanceSearchWPF formGridAdvanceSearch = new FormJobGridAdvanceSearchWPF
                {
                    SearchFilterToLoad = JobInfoListControl.JobListFilter,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
                };

                try
                {
                    // If the health infos cannot be fetched, the error is shown and the dialog
                    // never opens.
                    formGridAdvanceSearch.ServerHealthInfos = await JobInfoListControl.ServerAsync.GetServerHealthInfosAsync();
                }
                catch (Exception ex)
                {
                    HandleServerException(ex);

                    return;
                }

                // ShowDialog returns a nullable bool; a false or null result leaves the list
                // untouched.
                if (formGridAdvanceSearch.ShowDialog() == true)
                {
                    JobListFilter advanceSearchFilter = formGridAdvanceSearch.GetAdvanceSearchFilter();
                    if(advanceSearchFilter.JobStartDateRange == DateRangeType.CustomRange)
                    {
                        // A custom range appends both dates to the heading, formatted as full
                        // month name, two-digit day, a comma and the four-digit year.
                        JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text = Localizable.Controls.JobInfoListControl_navigationBarPanel1_Text + String.Format(Localizable.Messages.DateRangeFromP0ToP1.Text, advanceSearchFilter.FromDate.ToString("MMMM dd,yyyy"), advanceSearchFilter.ToDate.ToString("MMMM dd,yyyy"));
                    }
                    else
                    {
                        JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text = Localizable.Controls.JobInfoListControl_navigationBarPanel1_Text;
                        // The link label is collapsed only for non-custom ranges; the custom
                        // branch leaves it as it was.
                        JobInfoListControl.DocumentWindowJobList.jobInfoListControl.linkLabel.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    JobInfoListControl.DocumentWindowJobList.PerformAdvanceSearch(advanceSearchFilter);

                    // MyJobs is chosen only when the filter's user matches the logged-in user's
                    // full name. A null FilterUser yields null, which selects AllJobs.
                    JobInfoListControl.Mode = advanceSearchFilter.FilterUser?.FullUserName == new UserInfo(JaldaLinContext.Client.UserContext.Name).FullUserName? 
                        JobInfoListControlWPF.JobInfoListMode.MyJobs : JobInfoListControlWPF.JobInfoListMode.AllJobs;

                    JobInfoListControl.DocumentWindowJobList.EnableCommands();
                    JobInfoListControl.SaveDefaults();
                }
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
