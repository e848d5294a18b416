/*
 * Filters the job list to the children of the selected job and keeps a breadcrumb trail of the job
 * ids visited. PerformAsync sets the filter to child mode with the selected id, reloads, appends
 * the id to JobIds, and renders the trail into linkLabel through BuildLinks. It also wires the
 * shared linkLabelButton to LinkLabel1_LinkClicked. Clicking the trail either goes home, clearing
 * the child filter, or takes the last id in the trail text and trims JobIds to match. JobIds, the
 * filter Id and the label text are shared state that these methods keep in step.
 */
namespace Selmerel.ServerManager
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using Selmerel.Core;
    using Selmerel.Localization;
    using Selmerel.WindowsControls;

    public class ServerJobListCommandShowChildern : ServerJobListCommandBase
    {
        /// <summary>
        /// Ids whose children have been shown, in visit order; BuildLinks renders the trail from
        /// this list.
        /// </summary>
        List<long> JobIds;
        /// <summary>
        /// Home marker; BuildLinks always starts the trail with it plus two spaces, and
        /// ProcessLinkLabelClick matches and strips that prefix.
        /// </summary>
        const char backSymbol = '⮌';
        /// <summary>
        /// Separator between ids in the trail text; ProcessLinkLabelClick also splits on it to read
        /// the ids back.
        /// </summary>
        const string arrowSymbol = "➡";

        public ServerJobListCommandShowChildern()
        {
            JobIds = new List<long>();
            Descriptor = new LocalizableCommand
            {
                MenuItemText = Localizable.Menu.ShowChildJobs
            };

            var image = IconManager.GetImage(Localizable.Images.OneToMany16);
            MenuImage = image;
            ToolbarImage = image;
            IsAsync = true;
        }

        public override bool Enabled
        {
            get
            {
                return PopupEnabled;
            }
        }

        public override bool PopupEnabled
        {
            get
            {
                // Any single selected row enables the command, whatever that job's status.
                return JobListGrid.SelectedItems.Count == 1 && !IsServerDown();
            }
        }

        protected override async Task PerformAsync()
        {
            try
            {
                // The filter is put into child mode and out of parent mode before its Id is set
                // and the list is reloaded.
                JobInfoListControl.JobListFilter.IsChildChecked = true;
                JobInfoListControl.JobListFilter.IsParentChecked = false;

                // The id comes from the first selected item of dataGridView1; the enable check
                // requires exactly one selection.
                var jobInfo = (JobInfo)JobInfoListControl.dataGridView1.SelectedItems[0];

                JobInfoListControl.JobListFilter.Id = jobInfo.Id;

                await JobInfoListControl.ApplyFilterAsync(true);

                // An empty trail label means the user is at home, so the trail restarts instead of
                // extending an old list. For example, after going home, showing children of job 12
                // gives the trail [12].
                if (JobInfoListControl.DocumentWindowJobList.jobInfoListControl.linkLabel.Text == string.Empty)
                    JobIds = new List<long>();

                JobIds.Add(JobInfoListControl.JobListFilter.Id);

                JobInfoListControl.DocumentWindowJobList.jobInfoListControl.linkLabelButton.Visibility = Visibility.Visible;
                // Removing the handler before adding it keeps this instance subscribed only once,
                // however many times the command runs.
                JobInfoListControl.DocumentWindowJobList.jobInfoListControl.linkLabelButton.Click -= LinkLabel1_LinkClicked;
                JobInfoListControl.DocumentWindowJobList.jobInfoListControl.linkLabelButton.Click += LinkLabel1_LinkClicked;

                BuildLinks();

                JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text = Localizable.Controls.JobInfoListControl_navigationBarPanel1_Text + Localizable.Controls.ShowingChildProcessesOfJobId;
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }

        async void LinkLabel1_LinkClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                var button = sender as Button;
                // Only a button whose content is a TextBlock is handled, and that TextBlock
                // supplies the trail text.
                if (button?.Content is not TextBlock linkLabel)
                    return;

                // The first call sets JobListFilter.Id from the clicked text, or resets to home
                // when the text is only the home marker.
                ProcessLinkLabelClick(linkLabel);

                // The position of the new Id in JobIds decides the trimming. An Id not in the
                // list, such as 0 after going home, clears the whole list.
                var idIndex = JobIds.IndexOf(JobInfoListControl.JobListFilter.Id);
                if (idIndex < 0)
                    JobIds.Clear();
                else
                {
                    for (var i = idIndex; i < JobIds.Count; i++)
                        JobIds.RemoveAt(idIndex);
                }

                // After the trail is rebuilt from the trimmed JobIds, the label text is parsed
                // again, so the filter Id follows the rebuilt text.
                BuildLinks();
                ProcessLinkLabelClick(linkLabel);

                // The heading text is kept across the reload, as in the other list commands.
                var x = JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text;
                await JobInfoListControl.ApplyFilterAsync(true);
                JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text = x;
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }

        /// <summary>
        /// Home resets the filter; any other text is taken as the arrow-joined path, and its last
        /// job id is parsed.
        /// </summary>
        void ProcessLinkLabelClick(TextBlock _source)
        {
            // Blank text does nothing and leaves the filter and the trail unchanged.
            if (string.IsNullOrWhiteSpace(_source.Text))
                return;

            // This is the text BuildLinks produces for an empty JobIds, so it is treated as the
            // home link.
            if (_source.Text == backSymbol + "  ")
            {
                // With an advanced search applied, the whole filter is replaced by defaults.
                // Otherwise only the Id and the child flag are cleared, and the rest of the filter
                // is kept.
                if (JobInfoListControl.JobListFilter.IsAdvanceSearchApplied)
                    JobInfoListControl.JobListFilter = JobInfoListControl.GetDefaults();
                else
                {
                    JobInfoListControl.JobListFilter.Id = 0;
                    JobInfoListControl.JobListFilter.IsChildChecked = false;
                }

                JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text = Localizable.Controls.JobInfoListControl_navigationBarPanel1_Text;
                // Clearing the label makes the next PerformAsync start a new trail.
                JobInfoListControl.DocumentWindowJobList.jobInfoListControl.linkLabel.Text = string.Empty;
                JobInfoListControl.DocumentWindowJobList.jobInfoListControl.linkLabelButton.Visibility = Visibility.Hidden;
                return;
            }

            // The home prefix is stripped and the rest is split on the arrow; the last piece
            // becomes the filter Id. For example, ⮌  12➡34 gives Id 34. A piece that is not a
            // number makes int.Parse throw, and that exception reaches the click handler's catch.
            var pathIds = _source.Text.Replace(backSymbol + "  ", "").Split(new[] { arrowSymbol }, StringSplitOptions.None);
            JobInfoListControl.JobListFilter.Id = int.Parse(pathIds[pathIds.Length - 1]);
        }

        void BuildLinks()
        {
            var linkString = new System.Text.StringBuilder();
            var homeString = backSymbol.ToString();

            linkString.Append(homeString);
            linkString.Append("  ");

            foreach (var id in JobIds)
            {
                // After the marker and two spaces the length is 3, so the arrow goes only before
                // the second and later ids. For example, ids 12 and 34 give ⮌  12➡34.
                if (linkString.Length > 3)
                    linkString.Append(arrowSymbol);

                linkString.Append(id);
            }

            JobInfoListControl.DocumentWindowJobList.jobInfoListControl.linkLabel.Text = linkString.ToString();
        }
    }
}
