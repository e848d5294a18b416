/*
 * Checkable command that toggles the list's auto refresh. Pausing takes effect at once; resuming
 * first asks the user to confirm, because it also resets every filter and the sort to their
 * defaults.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;
using System.Windows;

namespace Selmerel.ServerManager
{
    public class ApiClientLogCommandPauseRefresh : ApiClientLogCommandBase
    {
        public ApiClientLogCommandPauseRefresh()
        {
            Descriptor = Localizable.Commands.ApiLogCommandPauseRefresh;
            var image = IconManager.GetImage(Localizable.Images.Pause);
            MenuImage = image;
            ToolbarImage = image;
            IsCheckable = true;
        }
       
        /// <summary>
        /// Shown checked while auto refresh is paused.
        /// </summary>
        public override bool Checked => !ApiClientLogListControl.IsAutoRefreshOn;

        public override bool Enabled => ApiClientLogListControl != null && !IsServerDown();

        public override bool PopupEnabled => Enabled;

        protected override void Perform()
        {
            if (ApiClientLogListControl.IsAutoRefreshOn)
            {
                ApiClientLogListControl.PauseAutoRefresh();
                // After pausing, the tooltip offers resuming, and after resuming it offers
                // pausing.
                TooltipText = Localizable.Strings.ResumeAutorefreshOfApiLog;
                return;
            }

            // A No answer leaves refresh paused and the filters as they were.
            if (InfoBoxWPF.ShowYesNo(Localizable.Controls.ApiLogMsg_ResetAllFilters_Yes_No_text) != MessageBoxResult.Yes) return;
            ApiClientLogListControl.ResumeAutoRefresh();
            TooltipText = Localizable.Strings.PauseAutorefreshOfApiLog;
        }
    }

}
