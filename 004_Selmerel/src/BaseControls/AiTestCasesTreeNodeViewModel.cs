/*
 * Header tree node for test cases, plus the leaf node type it creates. Assigning ExecutionLlms on
 * the header clears its children and adds one AiTestCaseTreeNodeViewModel per TestMessage,
 * labelled with the message Name. It then stores the list in Data. Each leaf keeps its message in
 * TestCaseInfo and in Data, and reports the TestCaseResult view type.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Selmerel.Transfer.PromptBuilder;

namespace Selmerel.BaseControls
{
    using AI = Selmerel.TransferFlowUI.AI;
    public class AiTestCasesTreeNodeViewModel : AiHeaderTreeNodeViewModel
    {
        private List<TestMessage> executionLlms = new List<TestMessage>();
        public List<TestMessage> ExecutionLlms
        {
            get => executionLlms;
            set { executionLlms = value; FillTree(); Data = ExecutionLlms; }
        }

        public override AI.DocumentTemplateViewType ViewType { get; set; } = AI.DocumentTemplateViewType.TestCases;

        public AiTestCasesTreeNodeViewModel(string text, TreeViewBaseWPF treeView) : base(text, treeView)
        {
            DescText = "Test Cases";
            LabelBackground = new SolidColorBrush()
            {
                Color = (Color)ColorConverter.ConvertFromString("#CBE1A7")
            };
            LabelForeground = new SolidColorBrush()
            {
                Color = (Color)ColorConverter.ConvertFromString("#4C842A")
            };
        }

        private void FillTree()
        {
            // Clearing before adding means that reassigning the list replaces the previous leaves.
            TreeItems.Clear();
            foreach (TestMessage e in ExecutionLlms)
            {
                var n = new AiTestCaseTreeNodeViewModel(e, TreeView);
                // The leaf constructor fills only TestCaseInfo, so Data is set here. A leaf built
                // elsewhere keeps Data null unless its creator sets it.
                n.Data = e;
                Add(n);
            }
        }
    }
    
    public class AiTestCaseTreeNodeViewModel : AiTreeNodeViewModel
    {
        public TestMessage TestCaseInfo;

        public override AI.DocumentTemplateViewType ViewType { get; set; } = AI.DocumentTemplateViewType.TestCaseResult;
        
        public AiTestCaseTreeNodeViewModel(TestMessage testCase, TreeViewBaseWPF treeView) : base(testCase.Name, treeView)
        {
            TestCaseInfo = testCase;
            ImageKey = "testCaseInfoKey";
        }
    }
}
