/*
 * Header tree node that lists prompt versions. Assigning ExecutionLlms rebuilds its children, one
 * AiPromptTreeNodeViewModel per PromptVersion in list order, and then exposes the list through
 * Data. The constructor builds no children, so nodes appear only after the first assignment.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Selmerel.Transfer.PromptBuilder;

namespace Selmerel.BaseControls
{
    using AI = Selmerel.TransferFlowUI.AI;
    public class AiPromptVersionsTreeNodeViewModel : AiHeaderTreeNodeViewModel
    {
        private List<PromptVersion> executionLlms = new List<PromptVersion>();
        
        public List<PromptVersion> ExecutionLlms
        {
            get => executionLlms;
            // FillTree runs before Data is updated, so the children already match the new list
            // when Data changes.
            set { executionLlms = value; FillTree(); Data = ExecutionLlms; }
        }

        public override AI.DocumentTemplateViewType ViewType { get; set; } = AI.DocumentTemplateViewType.PromptVersions;

        public AiPromptVersionsTreeNodeViewModel(string text, TreeViewBaseWPF treeView) : base(text, treeView)
        {
            DescText = "Prompt Versions";
            LabelBackground = new SolidColorBrush()
            {
                Color = (Color)ColorConverter.ConvertFromString("#FED7AA")
            };
            
            LabelForeground = new SolidColorBrush()
            {
                Color = (Color)ColorConverter.ConvertFromString("#795224")
            };
        }

        private void FillTree()
        {
            // Clearing first makes each reassignment replace the previous version nodes instead of
            // appending to them.
            TreeItems.Clear();
            foreach (PromptVersion e in ExecutionLlms)
            {
                var n = new AiPromptTreeNodeViewModel(e, TreeView);
                Add(n);
            }
        }
    }
}
