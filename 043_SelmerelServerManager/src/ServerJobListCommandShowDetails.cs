/*
 * Opens monitoring of the selected job through TransferStarter.MonitorItemAsync. It needs exactly
 * one selected row and a current job, with no server-state check. When called off the grid's
 * dispatcher thread, the enable check runs itself on that thread.
 */
namespace Selmerel.ServerManager
{
    using System;
    using System.Threading.Tasks;
    using Selmerel.Localization;
    using Selmerel.WindowsControls;

    public class ServerJobListCommandShowDetails : ServerJobListCommandBase
    {
        public ServerJobListCommandShowDetails()
        {
            Descriptor = Localizable.Commands.ServerJobListCommandShowDetails;
            var image = IconManager.GetImage(Localizable.Images.showdetail);
            MenuImage = image;
            ToolbarImage = image;
            IsAsync = true;
        }

        public override bool PopupEnabled
        {
            get
            {
                // Off the grid's thread, the getter re-runs through Dispatcher.Invoke; a null grid
                // or dispatcher gives false.
                if (JobListGrid?.Dispatcher?.CheckAccess() is true)
                {
                    return JobListGrid.SelectedItems.Count == 1 && CurrentJobInfo is not null;
                }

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
            try
            {
                // Without a ServerProxy, the command returns without opening anything.
                if (ServerProxy is null)
                    return;
                await TransferStarter.MonitorItemAsync(CurrentJobInfo);
            }
            catch (Exception caughtException)
            {
                HandleServerException(caughtException);
            }
        }
    }
}
