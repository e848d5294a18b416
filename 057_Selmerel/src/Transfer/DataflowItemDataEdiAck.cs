/*
 * Holds the settings of an EDI acknowledgement step: partner, input file and acknowledgement file
 * paths, plus text and flag settings for the acknowledgement. Those three paths join the base
 * FilePaths. Each record is handed to a RunEdiAckSingleProcessor.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;


namespace Selmerel.Transfer
{
    [FlowTemplateName("DfRunEdiAck")]
    public class DataflowItemDataEdiAck : DataflowItemDataTaskBase, IFlowItemDataEdiAck
    {

        public FilePath Partner { get; set; } = new FilePath();

        public FilePath InputFile { get; set; } = new FilePath();

        public FilePath AcknowledgementFilePath { get; set; } = new FilePath();

        public string AcknowledgementTransactionSet { get; set; }

        public string InterchangeControlNumber { get; set; }

        public string UsageIndicator { get; set; }

        public bool PrettyPrint { get; set; }

        public bool OmitBOM { get; set; }


        #region FilePaths


        public override IEnumerable<FilePath> FilePaths =>
            base.FilePaths.Concat(new[] {Partner, AcknowledgementFilePath, InputFile});
        #endregion

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
			return new RunEdiAckSingleProcessor(context, this);
        }

        protected override MetaObject BuildMetaWithDefaults()
        {
            // The explicit this receiver lets the call bind to the RunEdiAck.BuildMeta extension
            // on IFlowItemDataEdiAck, because an extension method is not found through an
            // unqualified name.
            return this.BuildMeta();
        }

    }
}
