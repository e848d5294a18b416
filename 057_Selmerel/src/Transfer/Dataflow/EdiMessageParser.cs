/*
 * Parses EDI text held in a record field into a transaction-set record and, optionally, an error
 * record, both attached to the output record. Each call first picks the separators to use, then
 * builds a validator for the configured dialect. The validator splits the text into transactions,
 * and each one is checked against the configured message before it is attached. Building EDI text
 * is not supported.
 */
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using System;
using System.IO;

namespace Selmerel.Transfer.Dataflow;

internal class EdiMessageParser : RecordParserBase
{
    private readonly NetMetaObject ErrorMeta;
    private readonly DataflowItemDataEdiParserBuilderBase ItemData;
    private readonly EdiReaderWriterOptions Options;
    private readonly string ConfiguredSeparators;

    public bool ShowErrorCollection => Parser.ShowErrorCollection;

    public string TransactionId;

    public EdiMessageParser(DataflowItemDataEdiParserBuilderBase parser, IFlowRuntimeContext context) : base(parser, context)
    {
        Options = parser.Options.CreateRWOptions();
        // The configured separators are kept so that Options, which is shared across records, can
        // be reset after a record that supplied its own.
        ConfiguredSeparators = Options.Separators;
        ItemData = parser;
        TransactionId = parser.Options.Message;
        ErrorMeta = NetMetaCache.GetMeta(typeof(EdiTransactionSetError), "Errors");
    }

    protected override void AddParsedRecords(string textToParse, RecordObject output)
    {
        var segmentSeparators = (string)output.GetValueSafe("Separators");
        var transactionSetId = (string)output.GetValueSafe("TransactionSetId");

        // Separators from the record's "Separators" field win for this call. Without them, options
        // changed by an earlier record go back to the configured value, so they do not carry over.
        if (!string.IsNullOrEmpty(segmentSeparators))
        {
            Options.Separators = segmentSeparators;
        }
        else if (Options.Separators != ConfiguredSeparators)
        {
            Options.Separators = ConfiguredSeparators;
        }

        //if there is no data to parse, we exit.
        if (string.IsNullOrWhiteSpace(textToParse))
        {
            // Separators are already reset at this point, so an empty record still leaves the
            // options right for the next one.
            return;
        }

        using var ediValidator = GetValidator();
        // A dialect other than X12, HL7 or Edifact yields no validator, and the record is left
        // without parsed output.
        if (ediValidator == null) return;

        // CMS repositories always use the configured message; otherwise the record's
        // TransactionSetId is used when present, and failing that the validator keeps its default.
        if (Options.DocumentOptions.RepositoryType == EdiRepositoryType.Cms)
        {
            ediValidator.TransactionID = Options.DocumentOptions.Message;
        }
        else if (!string.IsNullOrEmpty(transactionSetId))
        {
            ediValidator.TransactionID = transactionSetId;
        }

        var transactions = ediValidator.Build(new StringReader(textToParse));

        foreach (var transaction in transactions)
        {
            if (transaction.TransactionSet != null)
            {
                var messageFromValidation = (EdiMessage)transaction.TransactionSet.Meta;
                // A transaction set whose message differs from the configured one stops the run
                // with a TransferException instead of being skipped.
                if (!EdiTransactionComparer.AreTransactionsEqual(messageFromValidation.Transaction, ItemData.Options.Message))
                {
                    throw new TransferException(string.Format(Localizable.Messages.TransactionSetFromDataP0DoesNotMatchTheSpecifiedTransactionP1.Text,
                        messageFromValidation.Transaction, ItemData.Options.Message));
                }

                // The meta from validation is replaced by the step's own configured message before
                // the set is attached as referenced output 0.
                transaction.TransactionSet.Meta = ((DataflowItemDataEdiParser)Parser).EdiMessage;
                output.SetReferenced(transaction.TransactionSet, 0);
            }

            if (transaction.ErrorInfo.HasErrors)
            {
                output.Messages.Add(Localizable.Messages.EDITransactionHasErrors.Text);
            }

            if (ShowErrorCollection)
            {
                // Error details go into referenced output 1, converted with the
                // EdiTransactionSetError meta.
                output.SetReferenced(
                    ErrorMeta.Converter.ToLorlavia(transaction.ErrorInfo, ErrorMeta),
                    1
                    );
            }
        }
    }

    /// <summary>
    /// The EDI parser step only parses; building EDI text is the EDI builder step's job.
    /// </summary>
    protected override string Build(RecordObject record) => throw new NotSupportedException();

    private EdiValidator GetValidator()
    {
        EdiValidator ediValidator = null;
        switch (Options.Dialect)
        {
            case "X12":
                ediValidator = new X12Validator(Options, true);
                break;
            case "HL7":
                ediValidator = new Hl7Validator(Options, true);
                break;
            case "Edifact":
                ediValidator = new EdifactValidator(Options, true);
                break;
        }

        return ediValidator;
    }

    protected override void OnTerminate()
    {
        // The parser is closed before the base termination runs.
        Close();
        base.OnTerminate();
    }
}
