/*
 * Lowers the priority of the one selected job by one step on the server. It is enabled only for a
 * single selection whose job is not already at JobPriority.Lowest, whose status is queued or
 * running, and while IsServerDown is false.
 */
namespace Selmerel.ServerManager
{
    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using Selmerel.Core;
    using Selmerel.Localization;
    using Selmerel.WindowsControls;

    public class ServerJobListCommandLowerJobPriority : ServerJobListCommandBase
    {
        public ServerJobListCommandLowerJobPriority()
        {
            Descriptor = Localizable.Commands.ServerJobListCommandLowerJobPriority;
            var image = IconManager.GetImage(Localizable.Images.DownArrow16);
            MenuImage = image;
            ToolbarImage = image;
            IsAsync = true;
        }

        public override bool PopupEnabled
        {
            get
            {
                  // Status is matched against the GetDescription text of each JobStatus value, so
                  // the comparison is with description strings rather than enum names.
                  return JobListGrid.SelectedItems.Count == 1 &&
                   CurrentJobInfo is not null && CurrentJobInfo.Priority != JobPriority.Lowest &&
                   (CurrentJobInfo.Status == JobStatus.Queued.GetDescription() || CurrentJobInfo.Status == JobStatus.Running.GetDescription()) &&
                   !IsServerDown();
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
            try
            {
                // The new priority is the current enum value minus one; no list reload follows the
                // call.
                await ServerProxyAsync.ChangeJobPriorityAsync(CurrentJobInfo.Id, CurrentJobInfo.Priority - 1);
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
