/*
 * Base for destination steps. It sets the template type, meta usage, verification context and
 * supported field properties shared by destinations. It also keeps the
 * DoNotProcessRecordsWithErrors flag copied into the current layout's writer options, both when
 * the flag changes and when the layout is replaced. New destinations skip records with errors by
 * default.
 */
using System;
using Selmerel.Core;
using static Selmerel.Core.ArrayExtensionMethods;
using static Selmerel.Transfer.FieldPropertyTypes;

namespace Selmerel.Transfer.Dataflow
{
    public abstract class DataflowItemDataDestination : DataflowItemDataWithLayout, ISupportRecordErrorOptions, ISupportDoNotProcessRecordsWithErrors
    {
        public bool IsDataValidationEnabled { get; set; } = true;
        public bool IsDataProfilingEnabled { get; set; } = true;

        protected DataflowItemDataDestination()
        {
            // Uses the property setter, so writer options of any layout already present receive
            // the value as well.
            DoNotProcessRecordsWithErrors = true;
            LayoutChanged += DataflowItemDataDestination_LayoutChanged;
        }

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Destination;

        protected override MetaUsage SingleMetaUsage => MetaUsage.Both;
        protected override ContextType VerificationContextType => ContextType.DestinationRecord;

        private bool _DoNotProcessRecordsWithErrors;
        public bool DoNotProcessRecordsWithErrors
        {
            get => _DoNotProcessRecordsWithErrors;
            set
            {
                _DoNotProcessRecordsWithErrors = value;
                SyncWriterOptionsDoNoProcessRecordsWithErrors(value);
            }
        }

        /// <summary>
        /// A replacement layout brings its own writer options, which would otherwise keep their own
        /// setting instead of this flag.
        /// </summary>
        private void DataflowItemDataDestination_LayoutChanged(object sender, EventArgs e)
        {
            SyncWriterOptionsDoNoProcessRecordsWithErrors(DoNotProcessRecordsWithErrors);
        }

        private void SyncWriterOptionsDoNoProcessRecordsWithErrors(bool value)
        {
            // With no layout or writer options, the value is kept only in the field until the next
            // layout change copies it over.
            if (Layout?.WriterOptions != null)
            {
                Layout.WriterOptions.DoNotProcessRecordsWithErrors = value;
            }
        }

        protected override void LayoutChanging(BaseLayout newLayout)
        {
            base.LayoutChanging(newLayout);
        }

        public bool ClearIncomingRecordErrors { get; set; }
        public bool DoNotOverwriteDefaultsWithNullValues { get; set; }

        public override FieldPropertyTypes[] SupportedFieldProperties => new[]
        {
            FieldPropertyTypes.Name, FieldPropertyTypes.DataType, FieldPropertyTypes.Format, FieldPropertyTypes.AllowsNull, FieldPropertyTypes.Description
        };

        public override LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.Default;

        public override bool IsDestination => true;

        public override void OnSerializing()
        {
            base.OnSerializing();
        }
    }
}
