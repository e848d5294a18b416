/*
 * Header tree node for a prompt template's tools. It holds one IHasMcpFunctions object, mirrors it
 * into Data whenever it is assigned, and styles its label with fixed background and text colors.
 */
using System.Windows.Media;
using Selmerel.DataContracts;
using Selmerel.Transfer.PromptBuilder;

namespace Selmerel.BaseControls
{
    using AI = Selmerel.TransferFlowUI.AI;
    public class AiPromptTemplateToolsTreeNodeViewModel : AiHeaderTreeNodeViewModel
    {
        private IHasMcpFunctions executionLlms = null;

        public IHasMcpFunctions ExecutionLlms
        {
            get => executionLlms;
            // Data is replaced on every assignment, so Data and ExecutionLlms always point to the
            // same object. Unlike the list-based header nodes, this setter builds no child nodes.
            set { executionLlms = value; Data = ExecutionLlms; }
        }

        public override AI.DocumentTemplateViewType ViewType { get; set; } = AI.DocumentTemplateViewType.Tools;

        public AiPromptTemplateToolsTreeNodeViewModel(string text, TreeViewBaseWPF treeView) : base(text, treeView)
        {
            DescText = "Tools for LLMs";
            LabelBackground = new SolidColorBrush()
            {
                Color = (Color)ColorConverter.ConvertFromString("#FAE077")
            };

            LabelForeground = new SolidColorBrush()
            {
                Color = (Color)ColorConverter.ConvertFromString("#A26A09")
            };
        }
    }
}
