/*
 * Defines the commands that change a data model entity's type. One command has an empty Perform,
 * and its PopupEnabled hides it for date-time dimensions, annotations and aggregate-wizard items.
 * Each other class supplies one DataModelEntityType to DataModel2CommandModelEntityTypeBase.
 * General, Fact, Snowflake, Aggregate and Transaction are also hidden when the action's item data
 * is a date-time dimension. The Data Vault link and satellite commands override CloneAction to set
 * every field's SCD type after the base clone.
 */
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Localization;
using System.Linq;

namespace Selmerel.TransferControls
{
    internal class DataModel2CommandEntityType : DataModel2CommandBase
    {
        public DataModel2CommandEntityType()
        {
            Descriptor = Localizable.Commands.DatamodelEntityType;
            ToolbarImage = MenuImage = null;
        }

        public override bool PopupEnabled
        {
            get
            {
                if (base.PopupEnabled)
                {
                    // Action is tested for a date-time dimension, while SelectedAction is tested
                    // for an annotation. A null action or selection passes these checks through
                    // the null-conditional access.
                    return !(Action?.ItemData is IDateTimeDimension) && !(SelectedAction?.ItemData is IFlowItemDataAnnotation) && !IsAggregate;
                }

                return false;
            }
        }

        /// <summary>
        /// The command counts as aggregate if the single selected action or any action in a
        /// multi-selection holds aggregate-wizard item data. An empty selection yields false.
        /// </summary>
        private bool IsAggregate => SelectedAction?.ItemData is DataModelItemAggregateWizard || SelectedActions.Any(a => a.ItemData is DataModelItemAggregateWizard);

        /// <summary>
        /// Does nothing when invoked. The work is done by the type-specific commands below.
        /// </summary>
        protected override void Perform()
        {
        }
    }

    internal class DataModel2CommandModelTypeGeneral : DataModel2CommandModelEntityTypeBase
    {
        public DataModel2CommandModelTypeGeneral()
        {
            Descriptor = Localizable.Commands.DatamodelEntityTypeGeneral;
        }

        public override bool PopupEnabled => base.PopupEnabled && !(Action?.ItemData is IDateTimeDimension);

        public override DataModelEntityType EntityType  => DataModelEntityType.Entity;
    }

    internal class DataModel2CommandModelTypeFact : DataModel2CommandModelEntityTypeBase
    {
        public DataModel2CommandModelTypeFact()
        {
            Descriptor = Localizable.Commands.DatamodelEntityTypeFact;
        }

        public override bool PopupEnabled => base.PopupEnabled && !(Action?.ItemData is IDateTimeDimension);

        public override DataModelEntityType EntityType => DataModelEntityType.Fact;
    }

    /// <summary>
    /// Unlike the General, Fact, Snowflake, Aggregate and Transaction commands, this one adds no
    /// date-time dimension check to PopupEnabled.
    /// </summary>
    internal class DataModel2CommandModelTypeDimension : DataModel2CommandModelEntityTypeBase
    {
        public DataModel2CommandModelTypeDimension()
        {
            Descriptor = Localizable.Commands.DatamodelEntityTypeDimension;
        }

        public override DataModelEntityType EntityType => DataModelEntityType.Dimension;
    }

    /// <summary>
    /// Does not override CloneAction, so the fields keep the SCD types that the base clone gives
    /// them.
    /// </summary>
    internal class DataModel2CommandModelTypeDvHub : DataModel2CommandModelEntityTypeBase
    {
        public DataModel2CommandModelTypeDvHub()
        {
            Descriptor = Localizable.Commands.DatamodelEntityTypeDvHub;
        }

        public override DataModelEntityType EntityType => DataModelEntityType.DvHub;
    }

    internal class DataModel2CommandModelTypeDvLink : DataModel2CommandModelEntityTypeBase
    {
        public DataModel2CommandModelTypeDvLink()
        {
            Descriptor = Localizable.Commands.DatamodelEntityTypeDvLink;
        }

        public override DataModelEntityType EntityType => DataModelEntityType.DvLink;

        /// <summary>
        /// Expects the clone's item data to be a DataModelItemDataEntityTable. Every field in its
        /// layout is marked as a linked-entity key.
        /// </summary>
        protected override FlowDocumentItemAction CloneAction(FlowDocumentItemAction action)
        {
            var result = base.CloneAction(action);

            (result.ItemData as DataModelItemDataEntityTable).DbLayout.DbFields.ForEach(field =>
            {
                field.ScdFieldType = ScdFieldType.LinkedEntityKey;
            });

            return result;
        }
    }

    internal class DataModel2CommandModelTypeDvSatellite : DataModel2CommandModelEntityTypeBase
    {
        public DataModel2CommandModelTypeDvSatellite()
        {
            Descriptor = Localizable.Commands.DatamodelEntitySatellite;
        }

        public override DataModelEntityType EntityType => DataModelEntityType.DvSatellite;

        protected override FlowDocumentItemAction CloneAction(FlowDocumentItemAction action)
        {
            var result = base.CloneAction(action);
            // The fields are reset on the clone returned by the base, after the base has built it.
            UpdateFieldSCD(result);
            return result;
        }

        private void UpdateFieldSCD(FlowDocumentItemAction actionAfter)
        {
            // Item data that is not an entity table, or an entity whose type is not DvSatellite,
            // is left unchanged.
            if (actionAfter.ItemData is DataModelItemDataEntityTable dataEntity)
            {
                if (dataEntity.EntityType == DataModelEntityType.DvSatellite)
                {
                    dataEntity.DbLayout.DbFields.ForEach(field =>
                    {
                        // Every field is set to NotUsed, clearing any key role the fields had
                        // before the conversion.
                        field.ScdFieldType = ScdFieldType.NotUsed;
                    });
                }
            }
        }
    }

    internal class DataModel2CommandModelTypeSnowflake : DataModel2CommandModelEntityTypeBase
    {
        public DataModel2CommandModelTypeSnowflake()
        {
            Descriptor = Localizable.Commands.DatamodelEntityTypeSnowflake;
        }

        public override bool PopupEnabled => base.PopupEnabled && !(Action?.ItemData is IDateTimeDimension);

        public override DataModelEntityType EntityType => DataModelEntityType.Snowflake;

    }

    internal class DataModel2CommandModelTypeAggregate : DataModel2CommandModelEntityTypeBase
    {
        public DataModel2CommandModelTypeAggregate()
        {
            Descriptor = Localizable.Commands.DatamodelEntityTypeAggregate;
        }

        public override bool PopupEnabled => base.PopupEnabled && !(Action?.ItemData is IDateTimeDimension);

        public override DataModelEntityType EntityType => DataModelEntityType.Aggregate;
    }

    internal class DataModel2CommandModelTypeTransaction : DataModel2CommandModelEntityTypeBase
    {
        public DataModel2CommandModelTypeTransaction()
        {
            Descriptor = Localizable.Commands.DatamodelEntityTypeTransaction;
        }

        public override bool PopupEnabled => base.PopupEnabled && !(Action?.ItemData is IDateTimeDimension);

        public override DataModelEntityType EntityType => DataModelEntityType.Transaction;
    }
}
