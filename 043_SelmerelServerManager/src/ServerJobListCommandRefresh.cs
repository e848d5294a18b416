/*
 * Manually reloads the job list from the server with its current filter. It is offered only while
 * auto-refresh is off, a list control exists and IsServerDown is false.
 */
namespace Selmerel.ServerManager
{
    using System;
    using System.Threading.Tasks;
    using Selmerel.Localization;
    using Selmerel.WindowsControls;

    public class ServerJobListCommandRefresh : ServerJobListCommandBase
    {
        public ServerJobListCommandRefresh()
        {
            Descriptor = Localizable.Commands.ServerJobListCommandRefresh;
            var image = IconManager.GetImage(Localizable.Images.Refresh16);
            MenuImage = image;
            ToolbarImage = image;
            IsAsync = true;
        }

        public override bool Enabled
        {
            get
            {
                return JobInfoListControl != null && !JobInfoListControl.IsAutoRefreshOn && !IsServerDown();
            }
        }

        public override bool PopupEnabled
        {
            get
            {
                return Enabled;
            }
        }

        protected override async Task PerformAsync()
        {
            try
            {
                // The heading text is captured before ApplyFilterAsync and restored after it, so
                // the user sees the same heading once the reload finishes.
                var naviagtionText = JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text;
                await JobInfoListControl.ApplyFilterAsync(true);
                JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text = naviagtionText;
            }
            catch (Exception ex)
            {
                // Failures from the reload are passed to HandleServerException rather than thrown
                // out of the command.
                HandleServerException(ex);
            }
        }
    }
}
