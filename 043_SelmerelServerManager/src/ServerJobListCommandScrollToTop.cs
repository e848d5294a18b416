/*
 * Moves the job list to its latest jobs by calling ScrollToTop on the list control. When a search
 * is applied, it first warns that filters will be reset, and an answer of No cancels the move. The
 * command is enabled only with a list control and while IsServerDown is false.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerJobListCommandScrollToTop : ServerJobListCommandBase
    {
        public ServerJobListCommandScrollToTop()
        {
            Descriptor = Localizable.Commands.ServerJobListCommandScrollToTop;
            var image = IconManager.GetImage("Previous16");
            MenuImage = image;
            ToolbarImage = image;
            IsAsync = true;
        }

        public override bool Enabled
        {
            get
            {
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

        protected override async Task PerformAsync()
        {
            try
            {
                // Without an applied search, the scroll happens with no prompt.
                if (JobInfoListControl.DocumentWindowJobList.IsSearchApplied)
                {
                    // Only an explicit No stops the command; any other result from ShowYesNo goes
                    // ahead.
                    if (InfoBoxWPF.ShowYesNo("This action will reset all the filters and show the latest jobs first. Do you wish to continue?") == System.Windows.MessageBoxResult.No)
                        return;
                }
                var naviagtionText = JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text;
                await JobInfoListControl.ScrollToTop();
            }
            catch (Exception ex)
            {
                // Errors thrown by ScrollToTop are handled the same way as server errors.
                HandleServerException(ex);
            }
        }
    }
}
