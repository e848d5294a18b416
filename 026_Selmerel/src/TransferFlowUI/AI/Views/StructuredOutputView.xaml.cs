/*
 * Passes the current instance to the layout editor when it implements IHasLayout. Any other
 * instance, or null, leaves the editor's ItemData as it was.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.PromptBuilder;

namespace Selmerel.TransferFlowUI.AI.Views;

public partial class StructuredOutputView : PromptTemplateViewBase, IPromptTemplateView
{
    public StructuredOutputView()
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

        if (CurrentInstance is not IHasLayout outputTemplate) return;

        layoutEditorControl.ItemData = outputTemplate;
    }


}
