/*
 * Shows a PromptTemplate by binding it as the DataContext and rebinds it on every refresh.
 */
using Selmerel.Transfer.PromptBuilder;

namespace Selmerel.TransferFlowUI.AI.Views;

public partial class PromptView : PromptTemplateViewBase, IPromptTemplateView
{
    public PromptTemplate currentInstance => (PromptTemplate)CurrentInstance;

    public PromptView()
    {
        InitializeComponent();
    }

    public override void RefreshItems(Transfer.AiTemplateDocumentTransaction adt)
    {
        RefreshView();
    }

    protected override void RefreshView()
    {
        base.RefreshView();

        // Clearing first makes the bindings read the values again even when the same instance is
        // assigned a second time.
        DataContext = null;
        DataContext = currentInstance;
    }
}
