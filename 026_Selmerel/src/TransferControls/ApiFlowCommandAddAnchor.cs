/*
 * A checkable command that switches the selected diagram's control map between Anchor and None.
 * Its checked state reads the current map type, so the button shows as pressed while anchor
 * mapping is on.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;
using System.Windows.Media;

namespace Selmerel.TransferControls
{
    public class ApiFlowCommandAddAnchor : ApiFlowCommandBase
    {
        public ApiFlowCommandAddAnchor()
        {
            Descriptor = Localizable.Commands.APIFlowCommandAddAnchor;
            var image = IconManager.GetImage(Localizable.Images.AnchorMapSwitch);
            ImageSource menuImage = image;
            ToolbarImage = menuImage;
            MenuImage = image;
            IsCheckable = true;
        }

        /// <summary>
        /// Null when the selected document is not a WPF diagram window, or when its view is not a
        /// DiagramViewRtFlowWpf.
        /// </summary>
        private DiagramViewRtFlowWpf Diagram
        {
            get
            {
                var documentWindow = IdeManager.Instance.SelectedDocument as DocumentWindowDiagramWpf;

                return documentWindow?.DiagramView as DiagramViewRtFlowWpf;
            }
        }

        public override bool Checked
        {
            get
            {
                // A missing diagram compares as not equal to Anchor, so the command then reads as
                // unchecked.
                return Diagram?.ControlMapType == Assest.ControlMapType.Anchor;
            }
        }

        /// <summary>
        /// Performs the main task of the command
        /// </summary>
        protected override void Perform()
        {
            // Anchor becomes None, and any other value becomes Anchor.
            Diagram.ControlMapType = Checked ? Assest.ControlMapType.None : Assest.ControlMapType.Anchor;
        }
    }
}
