/*
 * A command that calls AutoFitAll on the selected dataflow diagram view.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;
using System.Windows.Media;

namespace Selmerel.TransferControls
{
    public class FlowCommandDiagramAutoFitAll : DataflowCommandBase
    {
        public FlowCommandDiagramAutoFitAll()
        {
            Descriptor = Localizable.Commands.FlowCommandDiagramAutoFitAll;
            var image = IconManager.GetImage(Localizable.Images.Autosize16);
            ImageSource menuImage = image;
            ToolbarImage = menuImage;
            MenuImage = image;
        }

        protected override void Perform()
        {
            // This relies on Enabled having confirmed a DataflowView, since the property is null
            // for any other view.
            DataflowView.AutoFitAll();
        }
    }
}
