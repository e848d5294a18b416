/*
 * Configures a slowly changing dimension write step that only runs with no output port.
 * CreateProcessor returns an ScdProcessorElt in that case and throws otherwise, and Verify reports
 * an error for any other port type. The field properties offered depend on whether the layout
 * allows SCD3 and SCD6 roles. When the target provider is Aws, every supported property is
 * disabled, elements can't be added, and layout rebuilding ignores the existing layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Text.Json.Serialization;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;
using Selmerel.Transfer.Verification;
using Newtonsoft.Json;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("SCD")]
    public class DataflowItemDataScd : DataflowItemDataWriteStrategyDb, ISupportsDisablingColumns, IHasDbProviderFilter
    {
        public override WritePorts OutputPorts => WritePorts.Insert | WritePorts.Update | WritePorts.Skip | WritePorts.Error;
        /// <summary>
        /// Adds RelatedScdFieldName when the current DbLayout allows SCD3 and SCD6 roles. Layout
        /// must be a DbLayout or the cast throws.
        /// </summary>
        public override FieldPropertyTypes[] SupportedFieldProperties => DimensionFieldsEditorHelper.GetDimensionFieldPropertyTypesForEditor(DbInfo, ((DbLayout)Layout).AllowsScd3AndScd6FieldRoles);

        public override LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.Default;

        /// <summary>
        /// For Aws targets the disabled set equals the supported set, so no field property stays
        /// editable; otherwise none are disabled.
        /// </summary>
        public FieldPropertyTypes[] DisabledFieldProperties =>
            DbInfo != null && DbInfo.DataProvider == DataProviderType.Aws
                ? SupportedFieldProperties
                : Array.Empty<FieldPropertyTypes>();

        public bool DisableEditCommands => DbInfo?.DataProvider == DataProviderType.Aws;

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public IEnumerable<DataProviderType> ProviderFilters
        {
            // Each read overwrites DbInfo.providerFilter with the sync-supported providers and
            // returns it, so DbInfo must be set before this is read.
            get
            {
                
                DbInfo.providerFilter = Common.GetSyncSupportedProviders();

                return DbInfo.providerFilter;

            }
        }

        public override MetaUsage GetPathUsage(string objectPath)
        {
            // With no output port the whole path is reported as inbound; other port types defer to
            // the base rules.
            if (OutputPortType != WritePortType.NoOutput)
            {
                return base.GetPathUsage(objectPath);
            }

            return MetaUsage.Inbound;
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            if (OutputPortType == WritePortType.NoOutput)
            {
                return new ScdProcessorElt(context, this);
            }
            else
            {
                throw new TransferException(Localizable.Messages.ThisVersionOfTheProductOnlySupportsNoOutputSCDOption.Text);
            }
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            // Checks run in this order: base checks, dimension layout checks, mapping of every
            // field whose SCD role must be mapped, then the output-port restriction.
            base.Verify(name, verifier);

            var vfy = new DimensionVerifier(verifier, Name, DbInfo, Layout);
            vfy.Verify();

            VerifyMustHaveInboundMaps(verifier, field => ScdFieldTypeProperties.MustMap(field.ScdFieldType));

            if (OutputPortType != WritePortType.NoOutput)
            {
                verifier.AddError(Name,
                    Localizable.Messages.ThisVersionOfTheProductOnlySupportsNoOutputSCDOption.Text);
            }
        }

        public DbLayoutField[] GetFields(ScdFieldType fieldType)
        {
            return
                Layout.Fields.Cast<DbLayoutField>()
                    .Where(field => field.ScdFieldType == fieldType)
                    .ToArray();
        }

        public override bool CanAddElement(string objectPath)
        {
            if (DbInfo?.DataProvider == DataProviderType.Aws)
            {
                return false;
            }

            return base.CanAddElement(objectPath);
        }

        public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            // For Aws the old layout is not passed, so the rebuilt layout comes only from the
            // table. Reader and writer options are copied from the old layout in both cases.
            DbLayout oldLayout = (DbLayout)Layout;
            
            var layoutBuilder = new Selmerel.Transfer.UiSupport.DbLayoutBuilder(DbInfo, TableInfo);
            var layout =
                (DbLayout)layoutBuilder.BuildRecordLayout(null, true, DisableEditCommands ? null : oldLayout);
 
            layout.ReaderOptions = oldLayout.ReaderOptions;
            layout.WriterOptions = oldLayout.WriterOptions;
            Layout = layout;
        }
    }
}
