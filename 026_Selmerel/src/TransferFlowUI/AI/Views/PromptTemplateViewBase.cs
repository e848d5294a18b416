/*
 * Base class for the prompt template views. As a document observer it always reports that it is
 * observing. On each DocumentModified it switches to the UI thread and calls the subclass's
 * RefreshItems. TemplateDocument is the document the views send their edits to.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using System.Windows;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.TransferFlowUI.AI.Views
{
    public abstract class PromptTemplateViewBase: BaseUserControlWPF, IPromptTemplateView, IDocumentObserver
    {
        public abstract void RefreshItems(AiTemplateDocumentTransaction adt);
        public bool IsObserving => true;

        public void DocumentModified(DocumentTransactionBase transaction)
        {
            // A transaction of any other type becomes null here, and RefreshItems is still called
            // with that null.
            var templateTransaction = transaction as AiTemplateDocumentTransaction;
            // Dispatcher.Invoke runs synchronously, so the notifying caller waits until the
            // refresh has finished on the UI thread.
            this.Dispatcher.Invoke(() => RefreshItems(templateTransaction));
        }

        public DataTransfer.AiTemplateDocument TemplateDocument { get; set; }
    }
}
