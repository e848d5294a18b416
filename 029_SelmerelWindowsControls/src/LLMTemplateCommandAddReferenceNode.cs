/*
 * Command that adds a referenced member node under the selected layout node. It uses the same
 * enabling rules as the add-collection command: PopupEnabled needs a selection below Input or
 * Output, and Enabled also needs the selection to be an object node. Perform sends a DTO marked
 * Reference, together with the selected object node, through AddOrDeleteLayoutNode, which raises
 * TreeLayoutUpdated for the outer editor.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Factory;
using Selmerel.BaseControls;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Represents the command for adding a referenced member node in the LLMTemplateLayout control.
    /// </summary>
    public class LLMTemplateCommandAddReferenceNode : LLMTemplateLayoutCommandBase
    {
        public LLMTemplateCommandAddReferenceNode(LLMGenerationLayoutBrowser layoutControl) : base(layoutControl)
        {
            Name = "Add Member";
            Description = "Add Member";
            Descriptor = Localizable.Commands.MetaTreeCommandAddReferenced;
            var menuImage = IconManager.GetImage(Localizable.Images.RuleReferencedObject16, ImageMode.Rgb24Bit);
            var imageObject = (object)menuImage;
            ToolbarImage = menuImage;
            MenuImage = imageObject;
        }

        public override bool PopupEnabled => layoutBrowser.CanAddLayoutNode();

        public override bool Enabled => IsEnabled();

        private bool IsEnabled()
        {
            return TreeHasSelectedNode() && layoutBrowser.CanAddLayoutNode();
        }

        private bool TreeHasSelectedNode()
        {
            var networkTree = layoutBrowser.LLMGenerationTree;
           
            // An empty selection or an element node disables the command, so the DTO is not built
            // around a null node.
            return networkTree != null && networkTree.SelectedNode is ObjectNode;
        }

        protected override void Perform()
        {
            var modifyDTO = new LLMTreeLayoutModifyDTO
            {
                SelectedCommand = SelectedLayoutCommand.Reference,
                SelectedNode = GetSelectedNode()
            };
            layoutBrowser.AddOrDeleteLayoutNode(modifyDTO);
        }
    }
}
