/*
 * Refreshes the layouts of the selected data model items after the user confirms a yes/no prompt.
 * For each selected item it first rebuilds the item's own layout on the server, when the item's
 * data supports that. It then asks the diagram view to refresh the related ADM and cache layouts,
 * recording the changes into one shared transaction. After the loop the transaction is added to
 * the view and the diagram is redrawn once.
 */
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Windows;


namespace Selmerel.TransferControls;

public class DataModelVirtualCommandRefreshLayouts : DataModelVirtualCommandCacheBase

{
    public DataModelVirtualCommandRefreshLayouts ()
        : base ()
    {
        Name = "DataModelVirtualCommandRefreshLayouts";
        Descriptor = Localization.Localizable.Commands.DataModelVirtualCommandRefreshLayouts;
    }

    protected override void Perform ()
    {
        if (InfoBoxWPF.ShowYesNo($"{Localization.Localizable.Messages.AreYouSureYouWantToRefreshLayout.Text}") != MessageBoxResult.Yes)
        {
            return;
        }

        // With one selection the transaction caption is that item's name; with two or more it is
        // the localized multiple-entities string.
        var caption = SelectedItems.Count > 1 ? Localization.Localizable.Strings.MultipleEntities : SelectedItems[0].Name;
        var flowTransaction = new FlowDocumentTransaction
        {
            Description = string.Format(Localization.Localizable.Strings.RefreshADMAndCacheLayoutsP0, caption)
        };

        foreach (FlowDocumentItemAction item in SelectedItems)
        {
            // The source layout is rebuilt before the view refresh runs; the view's last argument
            // tells it whether more than one item is being processed.
            RefreshSourceLayout(item);
            ((DiagramViewDataModelVirtualWpf?)DiagramView)?.RefreshAdmAndCacheLayouts(item, flowTransaction, SelectedItems.Count > 1);
        }

        if (SelectedItems.GetCount() > 0)
        {
            ((DiagramViewDataModelVirtualWpf?)DiagramView)?.AddTransaction(flowTransaction);
            ((DiagramViewDataModelVirtualWpf?)DiagramView)?.RefreshDiagram(false);
        }
    }

    private void RefreshSourceLayout (FlowDocumentItemAction item)
    {
        // Items whose data has no field-editor support are skipped without a message.
        if (item.ItemData is not ISupportsFieldEditor editor)
        {
            return;
        }

        try
        {
            // Only the server building mode is tried, and only when the editor lists it among its
            // supported modes; the first argument is passed as null.
            if (editor.SupportedLayoutBuildingModes.HasFlag(LayoutBuildingModes.Server))
            {
                editor.BuildLayout(null, LayoutBuildingModes.Server);
            }
        }
        catch (LayoutBuilderException exception)
        {
            // A layout build failure is shown to the user and caught here, so the loop goes on
            // with the remaining items.
            InfoBoxWPF.ShowError(exception);
        }
    }
}
