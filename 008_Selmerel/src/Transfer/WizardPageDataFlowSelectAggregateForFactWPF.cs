/*
 * Wizard page that lets the user choose aggregate tables for a fact load item through a
 * multi-select grid shown without a search box. Reading CanMoveNext stores the current selection
 * on the item before the usual checks run.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using System;
using System.Linq;

namespace Selmerel.Transfer
{
    [PageProperties(ImageName = "SelectAggregateForPopulation", Title = "Select Aggregate Table", Tooltip = "Select Aggregate Table.")]
    public class WizardPageDataFlowSelectAggregateForFactWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(MultiSelectEntityControlWpf);

        private MultiSelectEntityControlWpf MultiSelectGridWpf => (MultiSelectEntityControlWpf)editorControl;

        private DataflowItemDataFactLoad _itemData => (DataflowItemDataFactLoad)ItemData;

        public WizardPageDataFlowSelectAggregateForFactWPF()
        {
            // The base constructor has already created the grid from EditorControlType, so it
            // exists here.
            MultiSelectGridWpf.HideSearchBox();
        }

        protected override void OnActionChanged()
        {
            if (_itemData == null)
                return;
            MultiSelectGridWpf.Action = _itemData;
            base.OnActionChanged();
        }

        public override bool CanMoveNext
        {
            get
            {
                // Side effect of the getter: every read overwrites AggregatesToFill with the
                // current selection, so the item must already be set.
                _itemData.AggregatesToFill = MultiSelectGridWpf.GetSelectedItemsList().ToList();
                return base.CanMoveNext;
            }
        }
    }
}
