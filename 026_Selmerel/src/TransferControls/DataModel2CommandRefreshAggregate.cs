/*
 * Brings the layout of an aggregate wizard entity back in line with the current data model. The
 * command is enabled only when an aggregate wizard action is selected and the document has
 * database info that is set. Perform works on a clone of Action. It renames group-by fields to the
 * currently selected fact, then drops aggregate fields that are no longer fact fields and group-by
 * fields whose referenced entity or field is gone. Finally it copies FinalLayout to Layout and
 * submits the clone through DataModelModifier, which updates the document and notifies observers.
 * Only FactNotFoundForAggregate is caught and shown here.
 */
using System.Linq;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls
{
    public class DataModel2CommandRefreshAggregate : DataModelGeneralCommandBase
    {
        public DataModel2CommandRefreshAggregate()
        {
            Descriptor = new LocalizableCommand
            {
                MenuItemText = "RefreshBrowser Aggregate Layout",
                TooltipText = "RefreshBrowser Aggregate Layout"
            };
        }

        public override bool Enabled
        {
            get
            {
                // Either Action or Actions must be set, and the selected item must be an aggregate
                // wizard; both a null DbInfo and one marked as not set disable the command.
                if ((Action != null || Actions != null) && SelectedAction?.ItemData is DataModelItemAggregateWizard)
                {
                    var dbInfo = DataModelDocument.DbInfo;

                    return dbInfo != null && !dbInfo.IsNotSet;
                }

                return false;
            }
        }

        public override bool PopupEnabled
        {
            get
            {
                return Enabled && SelectedAction?.ItemData is DataModelItemAggregateWizard;
            }
        }

        protected override void Perform()
        {
            try
            {
                RefreshAggregate();
            }
            catch (FactNotFoundForAggregate e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }

        private void RefreshAggregate()
        {
            // Edits go to a clone, so the document's action changes only when modifier.Update runs
            // at the end.
            var action = Action.Clone();
            var aggregateItemData = (DataModelItemAggregateWizard)action.ItemData;

            void SetAggregateFields()
            {
                // The fact fields are fetched again for every aggregate field. A field missing
                // from them is removed by name from FinalLayout, while AggregateFunctions itself
                // is left unchanged.
                foreach (var field in aggregateItemData.AggregateFunctions.ToList())
                {
                    if (DataModelItemEntityAggregateFactSupport
                        .GetFactFields(DataModelDocument, aggregateItemData)
                        .All(f => f.Name != field.Name))
                    {
                        aggregateItemData.FinalLayout.Fields.Remove(field.Name);
                    }
                }
            }

            void SetGroupByFields()
            {
                foreach (var field in aggregateItemData.GroupByFunctions.ToList())
                {
                    // Descriptions are dot paths from the fact through references. For example,
                    // "Sales.Customer.Name" gives three tokens, and the last one, "Name", is
                    // looked up in the referenced entity. Single-token descriptions are skipped
                    // and kept.
                    var tokens = field.Description.Split('.');
                    var numberOfTokens = tokens.Length;

                    if (numberOfTokens >= 2)
                    {
                        var referencedEntityTable =
                            (DataModelItemDataEntityTable)DataModelItemEntityAggregateFactSupport
                                .GetReferencedItemData(DataModelDocument, aggregateItemData, tokens);

                        if (referencedEntityTable == null || ShouldDelete(tokens))
                        {
                            aggregateItemData.FinalLayout.Fields.Remove(field.Name);
                            continue;
                        }

                        // The cloned field is used only to test whether a field with that name
                        // still exists in the referenced table's DbLayout.
                        var referencedField = referencedEntityTable
                            .DbLayout
                            .Fields
                            .Cast<DbLayoutField>()
                            .FirstOrDefault(x => x.Name == tokens[numberOfTokens - 1])
                            ?.CloneObject();

                        if (referencedField == null)
                        {
                            aggregateItemData.FinalLayout.Fields.Remove(field.Name);
                        }
                    }
                }
            }

            // This runs first so the later token checks see the current fact name. For example,
            // with selected fact "Sales", the description "OldFact.Customer" becomes
            // "Sales.Customer" and the name becomes "Sales_Customer". A group-by field that is not
            // a BaseField throws at the cast.
            void FixEntityNamesInFields()
            {
                var factTable = DataModelItemEntityAggregateFactSupport.GetSelectedFact(aggregateItemData, DataModelDocument);

                foreach (var field in aggregateItemData.GroupByFunctions.ToList())
                {
                    var baseField = (BaseField)field;
                    var tokens = baseField.Description.Split('.');
                    tokens[0] = factTable.Name;
                    baseField.Description = tokens.ToDelimitedPath();
                    baseField.Name = tokens.ToDelimitedPath(delimiter: "_");
                }
            }

            // Returns true only for a two-token path that names the selected fact and one of its
            // own columns that is not a foreign key. Such plain fact columns are removed from the
            // group-by fields.
            bool ShouldDelete(string[] tokens)
            {
                if (tokens.Length != 2)
                {
                    return false;
                }

                var selectedFact = (DataModelItemDataEntityTable)DataModelItemEntityAggregateFactSupport.GetSelectedFact(DataModelDocument, aggregateItemData, true);

                return selectedFact.Name == tokens[0] && selectedFact.DbFields.Any(x => x.Name == tokens[1] && !x.IsForeignKey);
            }

            FixEntityNamesInFields();

            SetAggregateFields();
            SetGroupByFields();

            // Layout now refers to the pruned FinalLayout, which is what the modifier applies.
            aggregateItemData.Layout = aggregateItemData.FinalLayout;

            var modifier = new DataModelModifier(DataModelDocument, Descriptor.MenuItemText);
            modifier.Update(action);
            modifier.NotifyObservers();
        }
    }
}
