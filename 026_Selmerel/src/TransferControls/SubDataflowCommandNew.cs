using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Creates a new, empty subflow document.
    /// </summary>
    public class SubDataflowCommandNew : SubDataflowCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SubDataflowCommandNew"/> class.
        /// </summary>
        public SubDataflowCommandNew()
        {
            Name = "NewSubDataflow";
            Descriptor = Localizable.Commands.SubDataflowCommandNew;

            var image = IconManager.GetImage(Localizable.Images.Subflow16, ImageMode.Normal);
            ToolbarImage = image;
            MenuImage = image;
			
            ShortcutKeys.Add(AKeys.Control | AKeys.Shift | AKeys.S);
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
            // No default actions are added to the new subflow.
            IdeManager.Instance.CreateNewFileDocument(
                nameof(DocumentWindowSubDataflowWpf), CreateFlowDocumentInstance());
        }
    }
}
