/*
 * Prompt template view that hands its CurrentInstance to the embedded MCP editable control.
 * Document changes arrive through the base class's DocumentModified, which calls RefreshItems and
 * so RefreshView.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.TransferFlowUI.AI.Views;
using System.Windows;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;

namespace Selmerel.TransferFlowUI.AI.Views
{
    public partial class ContextFunctionsView : PromptTemplateViewBase , IPromptTemplateView, IDocumentObserver
    {
        public ContextFunctionsView()
        {
            InitializeComponent();
        }

        public override void RefreshItems(AiTemplateDocumentTransaction adt)
        {
            RefreshView();
        }

        protected override void RefreshView()
        {
            McpEditableControl.CurrentInstance = CurrentInstance;
        }
    }
}
