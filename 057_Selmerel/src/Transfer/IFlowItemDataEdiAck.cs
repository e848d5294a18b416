/*
 * Settings for an EDI acknowledgement action: partner, input file, acknowledgement transaction
 * set, interchange control number, usage indicator and acknowledgement file path, plus
 * pretty-print and BOM options. The FilePath properties name FilePathConverter as their
 * TypeConverter, so TypeDescriptor-based tools convert them through it.
 */
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    public interface IFlowItemDataEdiAck : IFlowItemData
    {
        [TypeConverter(typeof(FilePathConverter))]
        FilePath Partner { get; set; }
        [TypeConverter(typeof(FilePathConverter))]
        FilePath InputFile { get; set; }
        string AcknowledgementTransactionSet { get; set; }
        string InterchangeControlNumber { get; set; }
        string UsageIndicator { get; set; }

        [TypeConverter(typeof(FilePathConverter))]
        FilePath AcknowledgementFilePath { get; set; }

        bool PrettyPrint { get; set; }
        bool OmitBOM { get; set; }
    }
}
