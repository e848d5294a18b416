/*
 * Menu command that opens the canvas colour dialog as a modal window. Any exception from building
 * or showing the dialog becomes an error toast.
 */
using System;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class ChangeCanvasColorCommand : CommandBaseWPF
    {
        public ChangeCanvasColorCommand()
        {
            Category = "Window";
            Name = "ChangeCanvasColor";
            Descriptor = Commands.ChangeCanvasColorCommand;
        }

        protected override void Perform()
        {
            try
            {
                var window = new ChangeCanvasColorFormWPF();
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
        }
    }
}
