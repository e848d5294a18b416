/*
 * Edits the LLM settings of a prompt template through an embedded options control. The user's
 * choices are turned into calls on the AiTemplateDocument. While RefreshView pushes
 * CurrentInstance into the options control, _ModifiedByRefresh is set. Change events raised by
 * that update are therefore ignored rather than written back to the document. Streaming and
 * include-history changes are subscribed to, but their handlers do nothing.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Transfer;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.TransferFlowUI.AI.Views;
using System;
using System.Windows.Controls;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;

namespace Selmerel.TransferFlowUI.AI.Views
{
    public partial class LlmView : PromptTemplateViewBase, IPromptTemplateView, IDocumentObserver
    {
        /// <summary>
        /// This flag is true only while RefreshView is running.
        /// </summary>
        private bool _ModifiedByRefresh;
        public LlmView()
        {
            InitializeComponent();
            this.llmOptionsControl.LlmChanged += TemplateEditor_LlmChanged;
            this.llmOptionsControl.StructuredOutputChanged += TemplateEditor_StructuredOutputChanged;
            this.llmOptionsControl.StreamingOptionChanged += TemplateEditor_StreamingOptionChanged;
            this.llmOptionsControl.IncludeHistoryChanged += TemplateEditor_IncludeHistoryChanged;
    }

        private void TemplateEditor_IncludeHistoryChanged(object sender, EventArgs e)
        {
            
        }

        private void TemplateEditor_StreamingOptionChanged(object sender, EventArgs e)
        {
            
        }

        private void TemplateEditor_StructuredOutputChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            var isStructuredOutput = llmOptionsControl.IsReturnStructuredOutputSelected();
            // When no document is attached, nothing is written.
            TemplateDocument?.ChangeTemplateStructuredOutput(isStructuredOutput);
        }

        private void TemplateEditor_LlmChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            var name = llmOptionsControl.ChangedLlmName();
            var currentLlm = CurrentInstance as LlmModel;
            // The new name is applied only when the shown LlmModel belongs to the document's own
            // template. An LlmModel from another template never changes this document.
            if (TemplateDocument != null && currentLlm != null && TemplateDocument.Template == currentLlm.ParentTemplate)
            {
                TemplateDocument.ChangeLlm(name);
            }
        }

        public override void RefreshItems(AiTemplateDocumentTransaction adt)
        {
            RefreshView();
        }

        protected override void RefreshView()
        {
            // The flag is raised before the base refresh and the assignment, because either of
            // them can make the options control raise change events.
            _ModifiedByRefresh = true;
            base.RefreshView();
            llmOptionsControl.CurrentInstance = CurrentInstance;
            _ModifiedByRefresh = false;
        }
    }
}
