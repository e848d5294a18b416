/*
 * Reads the HL7 message header into the transaction set record so the shared EDI validation can
 * look up and check each message. It first inserts the field separator at value position 1, which
 * shifts the later fields by one. It then takes the message code, control number and version, and
 * flags a blank identifier or control number.
 */
using Selmerel.Edi;

namespace Selmerel.Transfer
{
    public class Hl7Validator : EdiValidator
    {
        /// <summary>
        /// Defaults to the outbound lookup, unlike the base class.
        /// </summary>
        public Hl7Validator(EdiReaderWriterOptions options, bool isInboundDataFile = false)
            : base(options, isInboundDataFile) { }

        protected override void ProcessStart(EdiTransactionSetError tsv, DelimitedLine[] segments, EdiFunctionalGroupError fg)
        {
            base.ProcessStart(tsv, segments, fg);

            var line = segments[0];
            line.Values.Insert(1, Options.ElementSeparator);

            var version_id_and_message_code = (string)GetValueSafe(line, 8, typeof(string));
            if (TransactionID != null)
            {
                version_id_and_message_code = TransactionID;
            }

            tsv.TransactionSetIdentifierCode = GetMessageID(version_id_and_message_code);

            if (string.IsNullOrWhiteSpace(tsv.TransactionSetIdentifierCode))
            {
                tsv.AddTxnError(EdiTransactionSyntaxErrorCode.TransactionSetIdentifierCodeNotInTheIdCodeListOrDoesNotMatchRepositoryTransactionSet);
            }

            tsv.TransactionSetControlNumber = (string)GetValueSafe(line, 9, typeof(string));
            if (string.IsNullOrWhiteSpace(tsv.TransactionSetControlNumber))
            {
                tsv.AddTxnError(EdiTransactionSyntaxErrorCode.InvalidTransactionSetControlNumber);
            }

            tsv.TransactionSetVersion = (string)GetValueSafe(line, 11, typeof(string));
        }

        /// <summary>
        /// Joins the first two components with an underscore. With a component separator of "^",
        /// "ADT^A01^ADT_A01" gives "ADT_A01". A single component is returned unchanged, and null or
        /// empty input gives an empty string, which ProcessStart flags.
        /// </summary>
        private string GetMessageID(string messageComponent)
        {
            if (string.IsNullOrEmpty(messageComponent))
                return string.Empty;

            var splitted = messageComponent.Split(Options.ComponentSeparator.ToCharArray());
            if (splitted.Length <= 1)
                return messageComponent;

            return string.Join("_", new[] { splitted[0], splitted[1] });
        }
    }
}
