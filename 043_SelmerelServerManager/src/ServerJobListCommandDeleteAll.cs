/*
 * Deletes all finished jobs from the server log after confirmation. The command is offered only
 * when the list has at least one job and the server is up.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerJobListCommandDeleteAll : ServerJobListCommandBase
    {
        public ServerJobListCommandDeleteAll()
        {
            Descriptor = Localizable.Commands.ServerJobListCommandDeleteAll;
            var image = IconManager.GetImage(Localizable.Images.DeleteAllItem);

            MenuImage = image;
            ToolbarImage = image;

            IsAsync = true;
        }

        /// <summary>
        /// Null JobInfos and an empty array both disable the entry.
        /// </summary>
        public override bool PopupEnabled => JobInfoListControl?.JobInfos != null && JobInfoListControl.JobInfos.Length != 0 && !IsServerDown();

        protected override async Task PerformAsync()
        {
            try
            {
                if (!InfoBoxInvoker.ShowYesNo(Form, Localizable.Messages.AreyousureyouwanttodeletetheEntireserverlog.Text))
                    return;

                // Only the Done status group is deleted, so queued and running jobs remain.
                JobListFilter jobListFilter = new JobListFilter { JobStatus = JobStatusGroups.Done };

                // Outside the cloud, the delete and the reload are awaited under a wait cursor,
                // which returns to an arrow once both finish.
                if (!JaldaLinContext.IsCloudDeployment)
                {
                    JobInfoListControl.Cursor = Cursors.Wait;
                    await ServerProxyAsync.DeleteJobInfosAsync(jobListFilter);
                    await JobInfoListControl.ApplyFilterAsync(true);
                    JobInfoListControl.Cursor = Cursors.Arrow;
                }
                else
                {
                    // On a cloud deployment the delete is started without being awaited. The list
                    // is not reloaded, and the toast asks the user to refresh it.
                    ServerProxyAsync.DeleteJobInfosAsync(jobListFilter);
                    ToastNotification.ShowInfo("Deleting all jobs in the background. Please refresh the job list to see the changes.");
                }
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
