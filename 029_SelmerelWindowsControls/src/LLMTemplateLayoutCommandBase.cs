/*
 * Shared base for the LLM template commands. It keeps the browser they act on and places them in
 * the "LLM" category. It sets the missing-icon image until a subclass constructor assigns its own
 * icon, and it is enabled unless a subclass overrides that.
 */
using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.UserInterface.Factory;

namespace Selmerel.WindowsControls
{
    public class LLMTemplateLayoutCommandBase : CommandBaseWPF
    {
        protected LLMTemplateLayoutCommandBase(LLMGenerationLayoutBrowser layoutControl)
        {
            Category = "LLM";
            var missingIcon = IconManager.MissingIconImage;
            var imageObject = (object)missingIcon;
            ToolbarImage = IconManager.MissingIconImage;
            MenuImage = imageObject;
            layoutBrowser = layoutControl;
        }

        protected LLMGenerationLayoutBrowser layoutBrowser { get; set; }

        public override bool Enabled => true;

        /// <summary>
        /// Returns null when nothing is selected or when the selection is an element node.
        /// </summary>
        protected ObjectNode GetSelectedNode() => layoutBrowser.LLMGenerationTree.SelectedNode as ObjectNode;
    }
}
