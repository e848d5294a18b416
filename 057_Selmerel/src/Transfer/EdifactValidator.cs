/*
 * Adds EDIFACT header reading to the shared validator. After the base start processing, it takes
 * the transaction set identifier, control number and version from the first segment, and records a
 * transaction error when the identifier or control number is blank.
 */
using Selmerel.Core;
using Selmerel.Edi;
using System;

namespace Selmerel.Transfer
{
    public class EdifactValidator : EdiValidator
    {
        public EdifactValidator(EdiReaderWriterOptions options, bool isInboundDataFile = false) : base(options,
            isInboundDataFile)
        {
        }

        protected override void ProcessStart(EdiTransactionSetError tsv, DelimitedLine[] segments, EdiFunctionalGroupError fg)
        {
            base.ProcessStart(tsv, segments, fg);

            var firstSegment = segments[0];

            // Element 1 is split on the first character of the component separator. A missing
            // element becomes an empty string, which gives one empty component and so triggers the
            // identifier error below.
            var identifier = ((string)GetValueSafe(firstSegment, 1, typeof(string)) ?? string.Empty).Split(Options.ComponentSeparator[0]);

            tsv.TransactionSetIdentifierCode = identifier[0];

            if (string.IsNullOrWhiteSpace(tsv.TransactionSetIdentifierCode))
            {
                tsv.AddTxnError(EdiTransactionSyntaxErrorCode.TransactionSetIdentifierCodeMissingOrInvalid);
            }

            tsv.TransactionSetControlNumber = (string)GetValueSafe(firstSegment, 0, typeof(string));
            if (string.IsNullOrWhiteSpace(tsv.TransactionSetControlNumber))
            {
                tsv.AddTxnError(EdiTransactionSyntaxErrorCode.TransactionSetControlNumberMissingOrInvalid);
            }

            // With components X:Y:Z the version becomes "YZ"; fewer than three components leave it
            // unset.
            if (identifier.Length > 2)
                tsv.TransactionSetVersion = identifier[1] + identifier[2];
        }
    }
}
