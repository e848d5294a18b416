/*
 * Command that asks the layout browser to add a collection child under the selected layout node.
 * Both Enabled and PopupEnabled depend on CanAddLayoutNode, so the command is offered only below
 * the Input or Output branch; Enabled also requires the selection to be an object node. Perform
 * packs the Child command and the selected object node into a DTO and passes it to
 * AddOrDeleteLayoutNode, which raises TreeLayoutUpdated for the outer editor to apply.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Factory;
using Selmerel.BaseControls;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Represents the command for adding a child node in the LLMTemplateLayout control.
    /// </summary>
    public class LLMTemplateCommandAddChildNode : LLMTemplateLayoutCommandBase
    {
        public LLMTemplateCommandAddChildNode(LLMGenerationLayoutBrowser layoutControl) : base(layoutControl)
        {
            Name = "Add Collection";
            Description = "Add Collection";
            Descriptor = Localizable.Commands.MetaTreeCommandAddChild;
            var menuImage = IconManager.GetImage(Localizable.Images.RuleObjectCollection16, ImageMode.Rgb24Bit);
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

            // An empty selection or an element node disables the command, so Perform does not run
            // with the null that GetSelectedNode would return for those cases.
            return networkTree != null && networkTree.SelectedNode is ObjectNode;
        }

        protected override void Perform()
        {
            var modifyDTO = new LLMTreeLayoutModifyDTO
            {
                SelectedCommand = SelectedLayoutCommand.Child,
                SelectedNode = GetSelectedNode()
            };

            layoutBrowser.AddOrDeleteLayoutNode(modifyDTO);
        }
    }
}
