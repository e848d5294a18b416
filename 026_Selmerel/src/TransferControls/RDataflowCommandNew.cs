using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Creates a new API flow document with the default actions already added.
    /// </summary>
    public class RDataflowCommandNew : RDataflowCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RDataflowCommandNew"/> class.
        /// </summary>
        public RDataflowCommandNew()
        {
            Name = "NewRDataflow";
            Category = "ApiFlow";
			Descriptor = Localizable.Commands.RDataflowCommandNew;

            var image = IconManager.GetImage(Localizable.Images.Apiflow, ImageMode.Normal);
            ToolbarImage = image;
            MenuImage = image;
			
            ShortcutKeys.Add(AKeys.Control | AKeys.Shift | AKeys.Y);
        }

        /// <summary>
        /// Gets a value indicating whether the command is currently enabled.
        /// </summary>
        public override bool Enabled => true;

        /// <summary>
        /// Performs the command.
        /// </summary>
        protected override void Perform()
        {
            // The persister is used only to seed default actions on the new document.
            var persister = new RDataflowPersister(null);
            IdeManager.Instance.CreateNewFileDocument(
                nameof(DocumentWindowRDataflowWpf), persister.AddDefaultActions((RDataflowDocument)CreateFlowDocumentInstance()));
        }
    }
}
