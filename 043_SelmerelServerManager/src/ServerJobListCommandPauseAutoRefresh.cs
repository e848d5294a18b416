/*
 * Toggles auto-refresh of the job list as a checkable command, where checked means auto-refresh is
 * paused. Pausing happens at once. Resuming first asks the user to confirm, since the prompt warns
 * that all filters will be reset. After either change the tooltip is set to describe the opposite
 * action.
 */
using System.Windows;

namespace Selmerel.ServerManager
{
    using Selmerel.Localization;
    using Selmerel.WindowsControls;

    public class ServerJobListCommandPauseAutoRefresh : ServerJobListCommandBase
    {
        public ServerJobListCommandPauseAutoRefresh()
        {
            Descriptor = Localizable.Commands.ServerJobListCommandPauseAutoRefresh;
            var image = IconManager.GetImage(Localizable.Images.Pause);
            MenuImage = image;
            ToolbarImage = image;
            IsCheckable = true;
        }

        public override bool Checked
        {
            get
            {
                // Checked is the inverse of IsAutoRefreshOn, so the check mark shows the paused
                // state.
                return !JobInfoListControl.IsAutoRefreshOn;
            }
        }

        public override bool Enabled
        {
            get
            {
                // Unlike the selection-based commands, this needs only a list control and a server
                // not reported down.
                return JobInfoListControl != null && !IsServerDown();
            }
        }

        public override bool PopupEnabled
        {
            get
            {
                return Enabled;
            }
        }

        protected override void Perform()
        {
            // If the user declines the prompt, auto-refresh stays paused and the tooltip is
            // unchanged.
            if (!JobInfoListControl.IsAutoRefreshOn)
            {
                if (InfoBoxWPF.ShowYesNo("This action will reset all the filters and start auto-refresh of the job log. Do you wish to continue?") == MessageBoxResult.Yes)
                {
                    JobInfoListControl.ResumeAutoRefresh();
                    TooltipText = Localizable.Strings.PauseAutorefreshOfTheJobMonitor;
                }
            }
            else
            {
                JobInfoListControl.PauseAutoRefresh();
                TooltipText = Localizable.Strings.ResumeAutorefreshOfTheJobMonitor;
            }
        }
    }
}
