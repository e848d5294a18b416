/*
 * Refreshes the API statistics report by asking the attached control to reapply its current
 * filter, with the command marked asynchronous and any failure routed to the shared server error
 * handler.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.Threading.Tasks;

namespace Selmerel.ServerManager
{
    public class CommandRefreshApiReport : CommandBase
    {
        public ApiStatReportingControl Control { get; set; }

        public CommandRefreshApiReport()
        {
            Descriptor = Localizable.Commands.ApiStatReportControlRefresh;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Refresh16);
            IsAsync = true;
        }

        protected override async Task PerformAsync()
        {
            try
            {
              // Control must be assigned before the command runs; the reload uses whatever filter
              // the control currently holds.
              await   Control.ApplyFilterAsync();
            }
            catch (Exception exc)
            {
                ServerCommandBase.HandleServerException(exc);
            }
        }
    }
}
