/*
 * Base for the AI tree nodes. Each carries a DocumentTemplateViewType, which subclasses override
 * with their own default, and an untyped Data payload.
 */
using Selmerel.Transfer.PromptBuilder;

namespace Selmerel.BaseControls
{
    using AI = Selmerel.TransferFlowUI.AI;
    public class AiTreeNodeViewModel : TreeViewNodeViewModel
    {
        public AiTreeNodeViewModel(string text, TreeViewBaseWPF treeView) : base(text, treeView)
        {
        }

        public virtual AI.DocumentTemplateViewType ViewType { get; set; }
        public object Data { get; set; }
    }
}
