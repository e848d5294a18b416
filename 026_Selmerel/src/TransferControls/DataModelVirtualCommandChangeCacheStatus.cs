using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    public class DataModelVirtualCommandChangeCacheStatus : DataModelVirtualCommandCacheBase
    {
        public DataModelVirtualCommandChangeCacheStatus()
        {
            Name = "DataModelVirtualCommandChangeCacheStatus";
            Descriptor = Selmerel.Localization.Localizable.Commands.DataModelVirtualCommandSetCacheStatus;
            IsCheckable = true;
        }

        protected override void Perform()
        {
            // Checked is read before anything changes: a checked state turns caching off,
            // otherwise caching is turned on with default values.
            var setToEnabled = Checked;
            // An empty selection makes SelectedItems[0] throw; Enabled requires at least one item.
            var entityTitle = SelectedItems.Count > 1 ? Localizable.Strings.MultipleEntities : SelectedItems[0].Name;
            var transaction = setToEnabled ?
                new FlowDocumentTransaction
                {
                    Description = string.Format(Localizable.Strings.EnableCacheP0, entityTitle),
                } :
                new FlowDocumentTransaction
                {
                    Description = string.Format(Localizable.Strings.EnableCacheWithDefaultValuesP0, entityTitle),
                };

            foreach (var item in SelectedItems)
            {
                if (setToEnabled)
                {
                    ((DiagramViewDataModelVirtualWpf)FlowView).SetCacheStatus(item, false, transaction, SelectedItems.Count > 1);
                }
                else
                {
                    ((DiagramViewDataModelVirtualWpf)FlowView).EnableCacheWithDefaultValues(item, transaction, SelectedItems.Count > 1);
                }
            }

            // Add transactions if there is more than 1 item in SelectedItems so they can all be undone at once.
            if (SelectedItems.Count > 1)
            {
                ((DiagramViewDataModelVirtualWpf)FlowView).AddTransaction(transaction);
            }

            // refresh the VirtualView when there is at least one virtual entity because it removes a virtual transform
            // from the diagram, but does not update its persistent layout if we do not refresh.
            if (SelectedItems.GetCount() > 0)
            {
                ((DiagramViewDataModelVirtualWpf)FlowView).RefreshDiagram();
            }
        }
    }
}
