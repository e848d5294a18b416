/*
 * Validates the DynamoDB table-pick step before the wizard moves on. CanMoveNext runs
 * CheckAllRequiredFields, which checks the table or index selection. It then applies
 * action-specific rules, query or scan, showing a message box for the first failure. Once the
 * checks pass, it generates a layout from the connection and table name if the source has none
 * yet. It then prepares the PartiQL editor state.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.NoSql;
using DynamoDbEnums = Selmerel.NoSql.DynamoDbEnums;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "DynamoDb", Title = "DynamoDB Pick Source Table", Tooltip = "DynamoDB Pick Source Table")]
    public class WizardPageDynamoDbPickTableWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(
            Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql.
            DynamoDbPickTableControlWPF);

        /// <summary>
        /// Direct cast: ItemData of another type throws InvalidCastException rather than yielding
        /// null.
        /// </summary>
        private DataflowItemDataSourceDynamoDb _DynamoDbSource => (DataflowItemDataSourceDynamoDb)ItemData;

        public override bool CanMoveNext
        {
            get
            {
                if (!CheckAllRequiredFields())
                {
                    return false;
                }

                // An existing layout is kept, so returning to this page does not regenerate it.
                if (_DynamoDbSource.Layout == null)
                {
                    _DynamoDbSource.PickTableGenerateLayout(_DynamoDbSource.DbInfo, _DynamoDbSource.TableName);
                }

                _DynamoDbSource.SetPartiqlEditor();
                return true;
            }
        }

        private bool CheckAllRequiredFields()
        {
            // A table name is needed only when no index is selected.
            if (string.IsNullOrEmpty(_DynamoDbSource.TableName) && _DynamoDbSource.IndexSelected == false)
            {
                InfoBoxWPF.Show(Messages.YouMustSelectATable.Text);
                return false;
            }

            if (_DynamoDbSource.IndexSelected == true && _DynamoDbSource.IndexedTable == null)
            {
                InfoBoxWPF.Show(Messages.YouMustSelectAIndexTable.Text);
                return false;
            }

            // Action types are matched by comparing enum names as strings; an action that is
            // neither Query nor Scan passes with no further checks.
            if (_DynamoDbSource.ActionType.ToString() == DynamoDbEnums.DynamoDbActions.Query.ToString()) // for query
            {
                if (!ForQueryAction())
                {
                    return false;
                }
            }
            else if (_DynamoDbSource.ActionType.ToString() == DynamoDbEnums.DynamoDbActions.Scan.ToString()) // for scan
            {
                // Selecting all attributes skips the scan attribute check entirely.
                if (_DynamoDbSource.SelectAllAttribute == false)
                {
                    if (!ForScanAction())
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Query needs a partition key value plus an attribute selection.
        /// </summary>
        private bool ForQueryAction()
        {
            if (string.IsNullOrEmpty(_DynamoDbSource.PartitionKeyQueryValue))
            {
                InfoBoxWPF.Show(
                    Messages.YouMustEnterPartitionKey.Text);
                return false;
            }

            // && binds tighter than ||, so a null list always fails, while an empty list fails
            // only when SelectAllAttribute is false. For example, an empty list with
            // SelectAllAttribute true passes, but a null list with SelectAllAttribute true fails.
            if (_DynamoDbSource.SelectedAttributesList is null ||
                _DynamoDbSource.SelectedAttributesList is { Count: 0 } &&
                _DynamoDbSource.SelectAllAttribute == false
               )
            {
                InfoBoxWPF.Show(
                    Messages.YouMustSelectSpecificAttributes.Text);
                return false;
            }

            return true;
        }

        private bool ForScanAction()
        {
            // Reached only when SelectAllAttribute is false, so a null or empty list always fails
            // here.
            if (_DynamoDbSource.SelectedAttributesList is null or { Count: 0 })
            {
                InfoBoxWPF.Show(
                    Messages.YouMustSelectSpecificAttributes.Text);
                return false;
            }

            return true;
        }
    }
}
