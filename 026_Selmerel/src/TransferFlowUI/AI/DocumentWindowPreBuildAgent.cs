/*
 * Document window titled "Pre-Built Agent Templates" whose whole content is a
 * PreBuiltTemplatesView, created once during construction.
 */
using Selmerel.IDE;
using Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.Views;
using System.Windows;

namespace Selmerel.TransferFlowUI.AI;

public class DocumentWindowPreBuildAgent : DocumentWindowBaseWPF
{
    private PreBuiltTemplatesView _control;

    public DocumentWindowPreBuildAgent(IDocumentWindow holder) : base(holder)
    {
        Init();
    }

    private void Init()
    {
        _control = new PreBuiltTemplatesView();
        Content = _control;
        Text = "Pre-Built Agent Templates";
    }
}
