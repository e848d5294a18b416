/*
 * Deletes every queued job on the server after a yes/no confirmation, then reloads the job list.
 * All errors go to HandleServerException.
 */
using System;
using System.Threading.Tasks;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerJobListCommandClearJobQueue : ServerJobListCommandBase
    {
        public ServerJobListCommandClearJobQueue()
        {
            Descriptor = Localizable.Commands.ServerJobListCommandClearJobQueue;
            var image = IconManager.GetImage(Localizable.Images.ClearJobQueue);

            MenuImage = image;
            ToolbarImage = image;

            IsAsync = true;
        }


        public override bool PopupEnabled => !IsServerDown();

        protected override async Task PerformAsync()
        {
            try
            {
                if (!InfoBoxInvoker.ShowYesNo(Form, Localizable.Messages.Areyousureyouwanttoclearthejobqueue.Text))
                    return;

                // Only the Queued status group is deleted; jobs in other states stay.
                JobListFilter jobListFilter = new JobListFilter { JobStatus = JobStatusGroups.Queued };

                await ServerProxyAsync.DeleteJobInfosAsync(jobListFilter);
                // The heading text is captured before the reload and written back after it, so the
                // list keeps the heading it showed before the queue was cleared.
                string naviagtionText = JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text;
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
