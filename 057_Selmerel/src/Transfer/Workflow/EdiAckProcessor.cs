/*
 * Generates an EDI acknowledgement for an input file and writes it to an acknowledgement path. The
 * workflow entry point takes the partner, file paths and control values from the item data, while
 * the public StartTask overload takes them from a RecordObject. Both overloads fill the same
 * fields and then call RunTask. RunTask loads the partner, builds reader/writer options, hands
 * everything to EdiAckBuilder and traces the output path. Errors go through
 * RaiseUnhandledException, and RaiseCompleted is called in every case.
 */
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;

namespace Selmerel.Transfer.Workflow;

internal class EdiAckProcessor : TaskProcessorBase
{
    /// <summary>
    /// Filled by either StartTask overload just before RunTask reads them; they hold the paths and
    /// control values for one run.
    /// </summary>
    string AcknowledgementFilePath;
    string AcknowledgementTransactionSet;
    string InputFile;
    string InterchangeControlNumber;
    string Partner;
    string UsageIndicator;

    public EdiAckProcessor(WorkflowRuntimeContext context, IFlowItemDataEdiAck data) : base(context, data.Name)
    {
        Data = data;
        // The monitoring info is replaced with the acknowledgement-specific type as soon as the
        // processor exists.
        TaskMonitoringInfo = new EdiAckMonitoringInfo();
    }

    protected IFlowItemDataEdiAck Data { get; set; }

    protected override void StartTask()
    {
        Partner = Data.Partner.UncPath;
        InputFile = Data.InputFile.UncPath;
        AcknowledgementFilePath = Data.AcknowledgementFilePath.UncPath;
        AcknowledgementTransactionSet = Data.AcknowledgementTransactionSet;
        InterchangeControlNumber = Data.InterchangeControlNumber;
        UsageIndicator = Data.UsageIndicator;
        RunTask();
    }

    /// <summary>
    /// The record must carry values under exactly these keys. PrettyPrint and OmitBOM are still
    /// read from Data in RunTask, whichever overload started the run.
    /// </summary>
    public void StartTask(RecordObject input)
    {
        Partner = input.GetString("Partner");
        InputFile = input.GetString("InputFile");
        AcknowledgementFilePath = input.GetString("AcknowledgementFilePath");
        AcknowledgementTransactionSet = input.GetString("AcknowledgementTransactionSet");
        InterchangeControlNumber = input.GetString("InterchangeControlNumber");
        UsageIndicator = input.GetString("UsageIndicator");

        RunTask();
    }

    void RunTask()
    {
        try
        {
            var partner = EdiPartner.Load(Partner);

            var options = new EdiReaderWriterOptions(partner.EdiDialectType.ToString());
            // The partner's settings are applied first, so the three assignments below overwrite
            // whatever the partner set for pretty printing, BOM and test indicator.
            partner.SetOptions(options);
            options.PrettyPrint = Data.PrettyPrint;
            options.OmitBOM = Data.OmitBOM;
            options.TestIndicator = Data.UsageIndicator;

            // The input is treated as inbound. When the partner options ask for accepted
            // transactions in the functional acknowledgement, all transactions are listed;
            // otherwise only rejected ones are.
            var ediAckOptions = new EdiAckBuilderOptions
            {
                RwOptions = options,
                TransactionSet = AcknowledgementTransactionSet,
                IsInbound = true,
                InterchangeControlNumber = InterchangeControlNumber,
                UsageIndicator = UsageIndicator,
                TransactionStatus = options.AddAcceptedTransactionsInFunctionalAcknowledgement
                    ? AckTransactionStatus.All
                    : AckTransactionStatus.RejectedOnly,
            };

            var builder = new EdiAckBuilder();
            // Reads the input and output paths from the fields set by StartTask.
            builder.Build(ediAckOptions, InputFile,
                AcknowledgementFilePath, Context, RaiseUnhandledException);

            TaskMonitoringInfo.TraceHelper.Add(
                $"{Localizable.Messages.AcknowledgementFile.Text}  {FilePath.ToClientTrace(Context.Host, AcknowledgementFilePath)}",
                TraceSeverity.Info, TraceEvent.AckGenerated);
        }
        catch (Exception ex)
        {
            // The error is reported first, then a status trace entry is added; the finally block
            // still signals completion.
            RaiseUnhandledException(new ErrorInfo(ex));
            ShowStatus();
        }
        finally
        {
            RaiseCompleted();
        }
    }

    void ShowStatus()
    {
        TaskMonitoringInfo.TraceHelper.Add(string.Format(Localizable.Messages.AckGeneration.Text),
            TraceSeverity.Info, TraceEvent.AckGenerated);
    }
}

/// <summary>
/// Monitoring info for acknowledgement runs: it adds counts of functional groups and transaction
/// sets by outcome, plus a flag for a rejected file.
/// </summary>
public class EdiAckMonitoringInfo : TaskMonitoringInfo
{
    public bool FileRejected;
    public int FunctionalGroupsAccepted;
    public int FunctionalGroupsRejected;
    public int TotalFunctionalGroups;
    public int TotalTransactionSets;
    public int TransactionSetsAccepted;
    public int TransactionSetsRejected;
}
