/*
 * A dockable tree view that follows the IDE's selected document. When an AI template document
 * window is selected, it shows itself, registers as an observer of that document and shows the
 * document's generated prompts. Picking a tree node pushes that node's data and view type into the
 * window. AI template transactions on the observed document refill the tree.
 * GeneratePromptTemplate turns the document's validation test cases that carry Python code into
 * test messages on a new template.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using System.Windows.Controls;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.TransferFlowUI.AI
{
    /// <summary>
    /// Interaction logic for PromptTreeBrowser.xaml
    /// </summary>
    public partial class PromptTreeBrowser : BaseUserControlWPF, IDocumentObserver
    {
        /// <summary>
        /// Looked up again on each access. It is null whenever the selected document is not an AI
        /// template window.
        /// </summary>
        private DocumentWindowAiTemplate? CurrentWindow => IdeManager.Instance.SelectedDocument as DocumentWindowAiTemplate;

        private AiTemplateDocument? TemplateDocument { get; set; }
        /// <summary>
        /// Always reports true.
        /// </summary>
        public bool IsObserving { get => true; }
        public PromptTreeBrowser()
        {
            InitializeComponent();
            IdeManager.Instance.SelectedDocumentChanged += Instance_SelectedDocumentChanged;
            PromptBuilderTree.SelectedItemChanged += PromptBuilderTree_SelectedItemChanged;

            // TemplateDocument is still null here, so the first fill sets ExecutionInfo to null.
            FillTree();
            BuildToolbar();
        }

        /// <summary>
        /// Adds the toolbar buttons for test cases
        /// </summary>
        private void BuildToolbar()
        {
            var toolbarBuilder = new AiPromptBuilderToolbarBuilder(this);

            toolbarBuilder.AddPromptBuilderBrowserToolbarTestCaseCommands(toolbar.CommandLinks);
        }

        private void PromptBuilderTree_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            // Nothing is pushed unless the selection is an AI tree node and an AI template window
            // is selected.
            if (PromptBuilderTree.SelectedNode is AiTreeNodeViewModel node
             && CurrentWindow is not null)
            {
                CurrentWindow.CurrentContext = node.Data;
                CurrentWindow.ViewType = node.ViewType;
            }
        }

        private void Instance_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
        {
            if (CurrentWindow is not null)
            {
                // The window is shown or hidden by the name this control's class gives it.
                IdeManager.Instance.ActivateDockableWindow(nameof(PromptTreeBrowser), false);
            }
            else
            {
                IdeManager.Instance.HideDockableWindow(nameof(PromptTreeBrowser));
            }

            // The old document is unsubscribed before being replaced, so it stops notifying this
            // browser. With no AI window, TemplateDocument becomes null and observation ends.
            TemplateDocument?.RemoveObserver(this);
            TemplateDocument = CurrentWindow?.AiTemplateDocument;
            TemplateDocument?.AddObserver(this);

            FillTree();
        }

        private void FillTree()
        {
            PromptBuilderTree.ExecutionInfo = TemplateDocument?.GeneratedPrompts;
        }

        internal void RefreshBrowser()
        {
            FillTree();
        }

        /// <summary>
        /// Returns at once without a template document.
        /// </summary>
        internal void GeneratePromptTemplate()
        {
            if (TemplateDocument is null)
            {
                return;
            }

            var generator = new PromptBuilderModel();
            var template = new PromptTemplate();
            var llms = TemplateDocument.PromptBuilderSettings.PromptBuilder.GeneratorLlms;
            

            var testCases = TemplateDocument.PromptBuilderSettings.PromptValidationSettings.TestCases;

            foreach (var testCase in testCases)
            {
                // Null test cases and test cases with null PythonCode are skipped. An empty string
                // still produces a message.
                if (testCase?.PythonCode != null)
                {
                    TestMessage message = new TestMessage
                    {
                        Name = testCase.Name,
                        PythonCode = testCase.PythonCode
                    };
                    template.TestMessages.Add(message);
                }
            }
        }


        public void DocumentModified(DocumentTransactionBase transaction)
        {
            // Other transaction types leave the tree as it is.
            if (transaction is not AiTemplateDocumentTransaction)
                return;
            RefreshBrowser();
        }
    }
}
