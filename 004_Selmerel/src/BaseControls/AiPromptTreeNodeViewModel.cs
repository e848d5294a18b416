/*
 * Leaf tree node that wraps one PromptVersion, labelled with its version name and shown with the
 * versionKey image.
 */
using Selmerel.Transfer.PromptBuilder;

namespace Selmerel.BaseControls
{
    using AI = Selmerel.TransferFlowUI.AI;
    public class AiPromptTreeNodeViewModel : AiTreeNodeViewModel
    {
        public PromptVersion Prompt { get; }
        
        /// <summary>
        /// prompt must be non-null, because its VersionName is read for the base constructor before
        /// the body stores it in Prompt and Data.
        /// </summary>
        public AiPromptTreeNodeViewModel(PromptVersion prompt, TreeViewBaseWPF treeView) : base(prompt.VersionName, treeView)
        {
            Prompt = prompt;
            Data = prompt;
            ImageKey = "versionKey";
            FillTree();
        }

        private void FillTree()
        {
        }

        public override AI.DocumentTemplateViewType ViewType { get; set; }
    }
}
