/*
 * Enables change data capture with default values on every selected entity. All changes are
 * recorded in one transaction, which is then added to the view so they can be undone together. The
 * command requires cached entities that are eligible for change data capture.
 */
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Localization;
using System.Linq;

namespace Selmerel.TransferControls
{
    public class DataModelVirtualCommandEnableCDC : DataModelVirtualCommandCacheBase
    {
        public DataModelVirtualCommandEnableCDC()
        {
            this.Name = "DataModelVirtualCommandEnableCDC";
            this.Descriptor = Localizable.Commands.DataModelVirtualCommandEnableCDC;
            IsCheckable = true;
        }

        /// <summary>
        /// Enabled only for a non-empty selection in which every entity is cached and eligible for
        /// change data capture.
        /// </summary>
        public override bool Enabled => SelectedItems.Count >= 1 && CacheEnabled && SelectedItems.All(item => ((DiagramViewDataModelVirtualWpf)FlowView).IsCdcEligible(item));

        /// <summary>
        /// Shown as checked only when the command is enabled, the base check holds, and every
        /// selected entity already uses change data capture.
        /// </summary>
        public override bool Checked => base.Checked && Enabled && SelectedItems.All(item => ((DiagramViewDataModelVirtualWpf)FlowView).IsUsingCdc(item));

        protected override void Perform()
        {
            // With one entity the description names it; with several it uses the generic
            // multiple-entities text.
            var title = SelectedItems.Count > 1 ? Localizable.Strings.MultipleEntities : SelectedItems[0].Name;
            var transaction = new FlowDocumentTransaction
            {
                Description = string.Format(Localizable.Strings.EnableCDCP0, title),
            };

            // Passes true as the last argument when more than one entity is being changed.
            foreach (var item in SelectedItems)
            {
                ((DiagramViewDataModelVirtualWpf)DiagramView).EnableCdcWithDefaultValues(item, transaction, SelectedItems.Count > 1);
            }

            // Add the transaction so all changes can be undone at once.
            if (SelectedItems.GetCount() > 0)
            {
                ((DiagramViewDataModelVirtualWpf)DiagramView).AddTransaction(transaction);
            }
        }
    }
}
