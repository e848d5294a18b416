/*
 * Starts the schedule item behind a paused job on the server, then replaces the list's JobInfos
 * with a fresh query using the list's current filter.
 */
namespace Selmerel.ServerManager
{
    using System;
    using System.Threading.Tasks;
    using Selmerel.Core;
    using Selmerel.Localization;
    using Selmerel.WindowsControls;

    public class ServerJobListCommandStartRealtimeJob : ServerJobListCommandBase
    {
        public ServerJobListCommandStartRealtimeJob()
        {
            Descriptor = Localizable.Commands.ServerJobListCommandStartRealtimeJob;
            var image = IconManager.GetImage(Localizable.Images.StartJobAction);
            MenuImage = image;
            ToolbarImage = image;
            IsAsync = true;
        }

        public override bool PopupEnabled
        {
            get
            {
                // Requires a single selection with a current job whose Status is exactly the
                // literal text Paused, and IsServerDown must be false.
                return JobListGrid.SelectedItems.Count == 1 &&
                   CurrentJobInfo is not null &&
                   CurrentJobInfo.Status == "Paused" &&
                   !IsServerDown();
            }
        }

        protected override async Task PerformAsync()
        {
            try
            {
                // The id sent is the job's ScheduleItemId, not its job Id.
                await ServerProxyAsync.StartScheduledJobAsync(CurrentJobInfo.ScheduleItemId);
                // The list is refreshed by assigning the result of GetJobInfosAsync, queried with
                // the list's current JobListFilter, directly to JobInfos.
                JobInfoListControl.JobInfos = await ServerProxyAsync.GetJobInfosAsync(JobInfoListControl.JobListFilter);
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
