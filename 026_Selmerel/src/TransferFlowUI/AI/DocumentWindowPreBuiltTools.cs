/*
 * Document window titled "Pre-Built Tools" that shows a PreBuiltToolsView as its only content,
 * created during construction.
 */
using Selmerel.IDE;
using Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.Views;
using System.Windows;

namespace Selmerel.TransferFlowUI.AI;

public class DocumentWindowPreBuiltTools : DocumentWindowBaseWPF
{
    private PreBuiltToolsView _control;

    public DocumentWindowPreBuiltTools(IDocumentWindow holder) : base(holder)
    {
        Init();
    }

    private void Init()
    {
        _control = new PreBuiltToolsView();
        Content = _control;
        Text = "Pre-Built Tools";
    }
}
