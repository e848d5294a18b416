/*
 * Creates and opens a new AI tool flow document. The constructor sets the name, category,
 * localized descriptor, a shared menu and toolbar icon, and the Ctrl+F4 shortcut. Perform builds
 * the document and hands it to the IDE.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class AiToolFlowCommandNew : AiToolFlowCommandBase
    {
        public AiToolFlowCommandNew()
        {
            Name = "NewAiToolFlow";
            Category = "AiToolFlow";
            Descriptor = Localizable.Commands.AiToolFlowCommandNew;
            var image = IconManager.GetImage(Localizable.Images.Apiflow);
            ImageSource menuImage = image;
            ToolbarImage = image;
            MenuImage = menuImage;

            ShortcutKeys.Add(AKeys.Control | AKeys.F4);
        }

        /// <summary>
        /// Returns if Command is Enabled or Not
        /// </summary>
        public override bool Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// Performs the main task of the command
        /// </summary>
        protected override void Perform()
        {
            var persister = new AiToolFlowPersister();
            // The cast expects CreateFlowDocumentInstance to return an AiToolFlowDocument. The
            // persister adds its default actions before the IDE opens the result in the window
            // registered as DocumentWindowAiToolFlowWpf.
            IdeManager.Instance.CreateNewFileDocument("DocumentWindowAiToolFlowWpf", persister.AddDefaultActions((AiToolFlowDocument)CreateFlowDocumentInstance()));
        }
    }
}
