/*
 * Command that deletes the selected layout node. Both its toolbar and popup states come from
 * CanDeleteSelectedLayoutNode, and the toolbar state also requires the selection to be an object
 * node. Perform sends a DTO marked Delete, together with the selected node, to
 * AddOrDeleteLayoutNode, so the actual removal is left to the TreeLayoutUpdated subscriber.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Factory;

namespace Selmerel.WindowsControls
{
    public class LLMTemplateCommandDeleteLayoutNode : LLMTemplateLayoutCommandBase
    {
        public LLMTemplateCommandDeleteLayoutNode(LLMGenerationLayoutBrowser layoutControl) : base(layoutControl)
        {
            Name = "Delete";
            Description = "Delete";
            Descriptor = Localizable.Commands.MetaTreeCommandDeleteMeta;
            var menuImage = IconManager.GetImage(Localizable.Images.RuleObject16, ImageMode.Disabled);
            var imageObject = (object)menuImage;
            ToolbarImage = menuImage;
            MenuImage = imageObject;
        }

        public override bool Enabled => IsEnabled();

        public override bool PopupEnabled => layoutBrowser.CanDeleteSelectedLayoutNode();

        private bool IsEnabled()
        {
            var selectedNode = layoutBrowser.LLMGenerationTree?.SelectedNode;

            return TreeHasSelectedNode() && CanDeleteSelectedLayoutNode();
        }

        private bool TreeHasSelectedNode()
        {
            var networkTree = layoutBrowser.LLMGenerationTree;

            return networkTree != null && networkTree.SelectedNode is ObjectNode;
        }

        private bool CanDeleteSelectedLayoutNode()
        {
             // This requires a node at least two levels below the top inside Input or Output, so
             // the branch nodes themselves can never be deleted with this command.
             return layoutBrowser.CanDeleteSelectedLayoutNode();
        }

        protected override void Perform()
        {
            var modifyDTO = new LLMTreeLayoutModifyDTO
            {
                SelectedCommand = SelectedLayoutCommand.Delete,
                SelectedNode = GetSelectedNode()
            };
            layoutBrowser.AddOrDeleteLayoutNode(modifyDTO);
        }
    }
}
