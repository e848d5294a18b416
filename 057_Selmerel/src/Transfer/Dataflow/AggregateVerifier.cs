/*
 * Checks an aggregate entity of a data model document and records each problem as an error on the
 * shared FlowDocumentVerifier under the aggregate's name. Verify runs the granularity,
 * related-fact and field checks in turn; none of them stops the others. The granularity check
 * applies only when the aggregate uses a date dimension. The field check looks up the selected
 * fact again and stays silent when it is missing, so that case is reported once.
 */
using System.Linq;
using System;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;

namespace Selmerel.Transfer.Dataflow
{
    public class AggregateVerifier : DimensionalModelEntityVerifier
    {
        private DataModelItemAggregateWizard _AggregateItemData;
        /// <summary>
        /// Assumes the verifier's document is a DataModelDocumentBase; otherwise the cast throws.
        /// </summary>
        private DataModelDocumentBase _DataModelDocument => (DataModelDocumentBase)Verifier.Document;

        public AggregateVerifier(FlowDocumentVerifier verifier, DataModelItemAggregateWizard aggregateItemData, DatabaseInfo dbInfo) 
            : base(verifier, aggregateItemData.Name, dbInfo, aggregateItemData.Layout)
        {
            _AggregateItemData = aggregateItemData;
        }

        public void Verify()
        {
            VerifyGranularity();
            VerifyRelatedFact();
            VerifyFields();
        }

        /// <summary>
        /// With a date dimension in use, the document needs an action of the granularity
        /// dimension's type and a relationship with that action as parent and the aggregate as
        /// child; a missing dimension gives one error and skips the relationship check.
        /// </summary>
        private void VerifyGranularity()
        {
            var isDateDimUsed = DataModelItemEntityAggregateFactSupport.IsDateDimUsed(_DataModelDocument, _AggregateItemData);
            if (!isDateDimUsed)
                return;

            var granularityEntity = AggregateHelper.GetDateDimension(_AggregateItemData.SelectedGranularity, _AggregateItemData.DbInfo);

            // Matched by runtime item-data type rather than name, so a relationship to any action
            // of that type satisfies the check.
            var granularityEntities = _DataModelDocument.Actions
                .Where(a => a.ItemData.GetType() == granularityEntity.ItemData.GetType())
                .ToArray();

            if (!granularityEntities.Any())
            {
                Verifier.AddError(_AggregateItemData.Name, Localizable.Messages.GranularityDimensionIsNotPresentForThisAggregate.Text);
                return;
            }

            var rel = granularityEntities.SelectMany(ge => _DataModelDocument.Relationships
                .Where(r => r.ChildActionName == _AggregateItemData.Name && r.ParentActionName == ge.Name)
            );

            if (!rel.Any())
            {
                Verifier.AddError(_AggregateItemData.Name, Localizable.Messages.RelationshipIsMissingBetweenAggregateAndGranularityDimension.Text);
            }
        }

        /// <summary>
        /// The fact found is discarded; only FactNotFoundForAggregate is caught and its message
        /// recorded, while any other exception leaves Verify.
        /// </summary>
        private void VerifyRelatedFact()
        {
            try
            {
                _AggregateItemData.GetSelectedFact(_DataModelDocument);
            }
            catch (FactNotFoundForAggregate ex)
            {
                Verifier.AddError(_AggregateItemData.Name, ex.Message);
            }
        }

        private void VerifyFields()
        {
            // A missing fact was already reported by VerifyRelatedFact, so fields are not checked
            // then.
            DataModelItemDataEntityTable selectedFact;
            try
            {
                selectedFact = _AggregateItemData.GetSelectedFact(_DataModelDocument);
            }
            catch (FactNotFoundForAggregate)
            {
                return;
            }

            // Each group-by description's first dot-separated node must name the selected fact:
            // with fact "Sales", "Sales.Amount" passes and "Returns.Amount" reports "Returns".
            var fields = _AggregateItemData.GroupByFunctions.ToArray();
            fields.ForEach(field =>
            {
                var factName = field.Description.GetFirstNode('.');

                if (factName != selectedFact.Name)
                {
                    Verifier.AddError(_AggregateItemData.Name, Localizable.Messages.FieldP0FromP1IsNotPresentInTheDocument.Text, factName, field.Description);
                } 
            });
        }

        /// <summary>
        /// Resolves each group-by description split on dots; any exception from the lookup becomes
        /// an error asking for the aggregate layout to be refreshed.
        /// </summary>
        private void VerifyFields2()
        {
            var fields = _AggregateItemData.GroupByFunctions.ToArray();
            fields.ForEach(field =>
            {
                try
                {
                    DataModelItemEntityAggregateFactSupport.GetReferencedItemDatas(_DataModelDocument, field.Description.Split('.'));
                }
                catch (Exception)
                {
                    Verifier.AddError(_AggregateItemData.Name, Localizable.Messages.FieldP0IsNotValidPleaseRefreshAggregateLayout.Text, field.Description);
                }
            });
        }
    }
}
