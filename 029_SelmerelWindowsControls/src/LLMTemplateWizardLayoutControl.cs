/*
 * Wizard variant of the layout browser. It routes a selection by the name of the second path node
 * rather than by the selected meta's name, and it splits prompt selections between a property
 * editor and a text editor. After the hide check, a selection whose path has one node or fewer is
 * ignored. Prompt selections are handled only under a top meta named "LLMTemplate", with at least
 * three path nodes.
 */
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public class LLMTemplateWizardLayoutControl : LLMGenerationLayoutBrowser
    {
        protected override void LLMGenerationTree_SelectedNodeChanged(object sender, ObjectPath nodePath)
        {
            if (nodePath is null)
            {
                return;
            }

            SetCurrentPath(nodePath.ToString());

            if (!ShouldShowTemplateControls(nodePath))
            {
                HideTemplateControls();
                return;
            }

            if (nodePath.Nodes.Count <= 1)
            {
                return;
            }

            if (nodePath.Nodes[1].Name == "Prompts")
            {
                HandlePromptChanged(nodePath);
            }
            else
            {
                HandleLayoutChanged(nodePath);
            }
        }

        protected override void HandlePromptChanged(ObjectPath nodePath)
        {
            if (nodePath.TopMeta?.Name != "LLMTemplate") return;

            if (nodePath.Nodes.Count <= 2)
            {
                return;
            }

            var metaParentOfPrompt = nodePath.Nodes[1].Meta;
            var referredPromptName = nodePath.Nodes[2].Name;
            // The prompt index is the third node's name position in the branch meta's Referenced
            // list, and it is -1 when the branch node has no meta.
            var promptIndex = metaParentOfPrompt?.Referenced.IndexOf(referredPromptName) ?? -1;
            var fieldName = nodePath.Nodes[^1].Name;
            LLMTreeNodeSelectionDTO dto;

            // Example: LLMTemplate > Prompts > Summary > Properties opens the property editor for
            // Summary. Any other last node opens the interpolated prompt editor, with that node's
            // name as the field.
            if (fieldName == "Properties")
            {
                dto = new LLMTreeNodeSelectionDTO
                {
                    SelectedNodeControl = SelectedNodeControl.PromptPropertyControl,
                    SelectedNodePath = nodePath,
                    PromptIndex = promptIndex,
                    PromptFieldName = fieldName
                };
            }
            else
            {
                dto = new LLMTreeNodeSelectionDTO
                {
                    SelectedNodeControl = SelectedNodeControl.InterpolatedPrompt,
                    SelectedNodePath = nodePath,
                    PromptIndex = promptIndex,
                    PromptFieldName = fieldName
                };
            }

            InvokeTreeSelectionChanged(dto);

        }
    }
}
