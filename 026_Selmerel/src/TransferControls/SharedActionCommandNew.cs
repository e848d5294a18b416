using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Creates a new, empty shared action document.
    /// </summary>
    public class SharedActionCommandNew : SharedActionCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SharedActionCommandNew"/> class.
        /// </summary>
        public SharedActionCommandNew()
        {
            Name = "NewSharedAction";
            Descriptor = Localizable.Commands.SharedActionCommandNew;

            var image = IconManager.GetImage(Localizable.Images.SharedAction, ImageMode.Normal);
            ToolbarImage = image;
            MenuImage = image;
			
            ShortcutKeys.Add(AKeys.Control | AKeys.Shift | AKeys.I);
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
            // Unlike the API flow command, no default actions are added.
            IdeManager.Instance.CreateNewFileDocument(
                nameof(DocumentWindowSharedActionWpf), CreateFlowDocumentInstance());
        }
    }
}
