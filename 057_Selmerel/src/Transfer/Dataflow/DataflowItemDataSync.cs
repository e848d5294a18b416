/*
 * Describes a synchronizing database write step registered under the Diff template: which field
 * properties the editor shows or disables, its output ports, and the checks run before execution.
 * Execution is supported only when the output port type is NoOutput. Any other setting makes
 * CreateProcessor throw and makes Verify report an error with the same message. Verify also checks
 * the matching key fields against the layout and the target provider.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("Diff")]
    public class DataflowItemDataSync : DataflowItemDataWriteStrategyDb, ISupportsDisablingColumns, IHasDbProviderFilter
    {
        /// <summary>
        /// Field properties this step exposes, including the sync comparison and survivor value
        /// properties used when matching rows are compared.
        /// </summary>
        public override FieldPropertyTypes[] SupportedFieldProperties => new[]
        {
            FieldPropertyTypes.Name,
            FieldPropertyTypes.ColumnName,
            FieldPropertyTypes.SyncComparison,
            FieldPropertyTypes.SyncSurvivorValue,
            FieldPropertyTypes.DataType,
            FieldPropertyTypes.DbType,
            FieldPropertyTypes.Length,
            FieldPropertyTypes.Scale,
            FieldPropertyTypes.AllowsNull,
            FieldPropertyTypes.PrimaryKey,
            FieldPropertyTypes.SystemGenerated
        };

        public override bool SupportsSync => true;

        public override WritePorts OutputPorts
            => WritePorts.Insert | WritePorts.Update | WritePorts.Skip | WritePorts.Error;

        public override LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.Default;

        /// <summary>
        /// The three properties this step reports as disabled through ISupportsDisablingColumns.
        /// </summary>
        public FieldPropertyTypes[] DisabledFieldProperties => new[]
        {
            FieldPropertyTypes.AllowsNull,
            FieldPropertyTypes.PrimaryKey,
            FieldPropertyTypes.SystemGenerated
        };

        public bool DisableEditCommands => false;

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            if (OutputPortType == WritePortType.NoOutput)
            {
                return new SyncProcessorElt(context, this);
            }

            throw new Exception(Messages.ErrorRunningLegacyPushDown.Text);
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            if (OutputPortType != WritePortType.NoOutput)
            {
                verifier.AddError(Name, Messages.ErrorRunningLegacyPushDown.Text);
            }

            // With no keys nothing can be matched, and if every layout field is a key there is
            // nothing left to compare; both cases are messages, not errors.
            if (KeyFields.Count == 0)
            {
                verifier.AddMessage(Name, Messages.NoMatchingKeyFieldsSpecifiedForSynchronization.Text);
            }
            else if (Layout.Fields.Count == KeyFields.Count)
            {
                verifier.AddMessage(Name, Messages.NoFieldsWereFoundToSynchronize.Text);
            }

            // Each key is checked on its own. For a key present in the layout, only the first
            // failing rule is reported, in the order system-generated, nullable, then MySQL
            // non-primary-key, and only the MySQL case is an error.
            foreach (var keyField in KeyFields)
            {
                if (!Layout.Fields.Contains(keyField))
                {
                    verifier.AddMessage(Name, string.Format(Messages.SynchronizationMatchingKeyFieldP0NotFoundInLayout.Text, keyField));
                }
                else
                {
                    // The key name fetches the layout field, which is cast to DbLayoutField to
                    // read its key-related flags.
                    var field = (DbLayoutField)Layout.Fields[keyField, true];
                    
                    if (field.IsSystemGenerated)
                    {
                        verifier.AddMessage(Name, string.Format(Messages.SynchronizationMatchingKeyFieldP0CannotBeSystemGenerated.Text, keyField));
                    }
                    else if (field.AllowsNull)
                    {
                        verifier.AddMessage(Name, string.Format(Messages.SynchronizationKeyFieldP0CannotBeNullable.Text, keyField));
                    }
                    else if (DbInfo.DataProvider == DataProviderType.MySql && !field.IsPrimaryKey)
                    {
                        verifier.AddError(Name, string.Format(Messages.ForMySQLMatchingKeyFieldMustBeAPrimaryKey_P0IsNotAPrimaryKey.Text, field.Name));
                    }
                }
            }
        }

        [XmlIgnore]
        [JsonIgnore]
        public IEnumerable<DataProviderType> ProviderFilters
        {
            // Each read stores the list from Common.GetSyncSupportedProviders on
            // DbInfo.providerFilter before returning it, so DbInfo must be set; the property is
            // excluded from XML and JSON serialization.
            get
            {   
                DbInfo.providerFilter = Common.GetSyncSupportedProviders();
                return DbInfo.providerFilter;
            }
        }
    }
}
