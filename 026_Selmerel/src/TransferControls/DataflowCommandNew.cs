/*
 * A command that opens a new, empty dataflow document. It sets the name, localized descriptor, a
 * shared icon and the Ctrl+F2 shortcut. On Perform it hands a fresh document instance to the IDE.
 */
using System.Windows.Media;
using Selmerel.IDE;
using Selmerel.WindowsControlsWPF;
using Selmerel.WindowsControls;
using Selmerel.TransferControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.UserInterface.Interfaces.Commands;
using DataTransfer = Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class DataflowCommandNew : DataflowCommandBase
    {
        public DataflowCommandNew()
        {
            Name = "NewDataflow";
            Descriptor = Localizable.Commands.DataflowCommandNew;
            var image = IconManager.GetImage(Localizable.Images.Dataflow16);
            ImageSource menuImage = image;
            ToolbarImage = image;
            MenuImage = menuImage;

            ShortcutKeys.Add(AKeys.Control | AKeys.F2);
        }

        /// <summary>
        /// Returns if Command is Enabled or Not
        /// </summary>
        public override bool Enabled
        {
            // Overrides the base rule that requires a dataflow view, so a new dataflow can be
            // created even when no diagram is open.
            get { return true; }
        }

        /// <summary>
        /// Performs the main task of the command
        /// </summary>
        protected override void Perform()
        {
            // The IDE picks the document window by this name string.
            IdeManager.Instance.CreateNewFileDocument("DocumentWindowDataflowWpf",
                CreateFlowDocumentInstance());
        }
    }
}
