using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Load That Implements Star Schema. This action writes to a Fact Table
    /// and its dimensions.
    /// </summary>
    [FlowTemplateName("FactLoad")]
    public class DataflowItemDataFactLoad : DataflowItemDataDwLoad, ISupportsDisablingColumns
    {
        /// <summary>
        /// Aggregate Tables That Will Be Updated By This Load.
        /// </summary>
        public List<string> AggregatesToFill { get; set; }

        /// <summary>
        /// Besides the base checks, every business-key field must have an inbound map.
        /// </summary>
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);
            VerifyMustHaveInboundMaps(verifier, field => field.ScdFieldType == ScdFieldType.BusinessKey);
        }

        protected override IDbLayoutBuilder CreateDbLayoutBuilder()
        {
            // The layout builder needs a selected table; TableInfo must not be null here.
            return new FactInboundMetaBuilder(Name, DataModel, TableInfo.Name);
        }

        /// <summary>
        /// A run expands the load into a dataflow before it starts (DataModelActionsPreprocessor);
        /// the action itself stays only in preview, which writes nothing.
        /// </summary>
        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new NullDbWriterProcessor(this, OutputPortType);
        }

    }
}
