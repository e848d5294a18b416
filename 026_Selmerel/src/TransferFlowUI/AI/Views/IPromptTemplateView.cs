/*
 * Contract for a document observer that exposes an AI template document and a current instance of
 * any type.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;

namespace Selmerel.TransferFlowUI.AI.Views
{
    public interface IPromptTemplateView: IDocumentObserver
    {
        AiTemplateDocument TemplateDocument { get; set; }
        object CurrentInstance { get; set; }

    }
}
