/*
 * A command, always enabled, that opens the start page document window, sets its title to the
 * localized start page text, and shows any failure as an error toast.
 */
using System;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.IDE;

namespace Selmerel.ServerManager
{
    public class StartupPageCommand : CommandBaseWPF
    {
        private const string _commandCategory = "StartupPages";

        public StartupPageCommand()
        {
            Name = "StartupPageCommand";
            Category = _commandCategory;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.StartupPage);
            Descriptor = Localizable.Commands.OpenStartupPageWindow;
        }

        public override bool Enabled
        {
            get { return true; }
        }

        protected override void Perform()
        {
            try
            {
                // Opening the window and setting its title are both inside the try, so a failure
                // in either one is shown as a toast instead of being thrown to the caller.
                IDocumentWindowContentControl window = DocumentWindowsHelper.OpenWithType(typeof(DocumentWindowStartPageWPF), Localizable.Strings.StartPageDocumentName);
                window.Text = Localizable.Strings.StartPage;
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
        }
    }
}
