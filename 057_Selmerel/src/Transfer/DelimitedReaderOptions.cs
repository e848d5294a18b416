/*
 * Settings for delimited text files: the field and record delimiters, the quote character, and
 * whether a record delimiter may appear inside a field. The field delimiter is serialized through
 * FieldDelimiterString. Verify adds configuration errors to the context rather than throwing them.
 */
using Selmerel.Core;
using System;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    [Serializable]
    public class DelimitedReaderOptions : FileReaderOptions
    {
        /// <summary>
        /// Not serialized itself; FieldDelimiterString carries its value.
        /// </summary>
        [XmlIgnore] public string FieldDelimiter = ",";

        [XmlAttribute] public string RecordDelimiter { get; set; } = "\r\n";

        [XmlAttribute] public char QuoteChar { get; set; } = '"';

        [XmlAttribute]
        public string FieldDelimiterString
        {
            get
            {
                // Converts the stored delimiter to its string form through Common; when no form is
                // found, the raw delimiter is written as it is. The setter converts in the other
                // direction.
                string delimiter = Common.GetFieldDelimterStringFromValue(FieldDelimiter);
                return string.IsNullOrEmpty(delimiter) ? FieldDelimiter : delimiter;
            }
            set { FieldDelimiter = Common.GetFieldDelimterValueFromString(value); }
        }

        public DelimitedReaderOptions()
        {
        }

        public DelimitedReaderOptions(ReaderOptions source) : base(source)
        {
            // A source of any other options type contributes only the base options.
            if (source is not DelimitedReaderOptions opt) return;
            FieldDelimiter = opt.FieldDelimiter;
            RecordDelimiter = opt.RecordDelimiter;
            QuoteChar = opt.QuoteChar;
            AllowRecordDelimiterInsideField = opt.AllowRecordDelimiterInsideField;
        }

        [XmlAttribute] public bool AllowRecordDelimiterInsideField { get; set; } = false;

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);

            if (string.IsNullOrEmpty(FieldDelimiter) || string.IsNullOrEmpty(RecordDelimiter))
            {
                context.Errors.Add(new VerificationMessage(Localization.Localizable.Messages.FieldAndRecordDelimitersCannotBeNull.Text,
                    "", contextIndex, contextType));
            }

            // Both checks can fire together: when both delimiters are empty, the first error is
            // added and the two empty strings also compare equal.
            if (FieldDelimiter == RecordDelimiter)
            {
                context.Errors.Add(new VerificationMessage(Localization.Localizable.Messages.FieldAndRecordDelimitersCannotBeSame.Text,
                    "", contextIndex, contextType));
            }

            if (PartitionFile)
            {
                VerifyPartitionCount(context, PartitionCount);

                // Partitioned files must also match columns by field sequence.
                if (ColumnMatching != ColumnMatching.UseFieldSequence)
                {
                    context.Errors.Add(new VerificationMessage(Localization.Localizable.Messages.PartitioningCanOnlyBePerformedSequence.Text,
                        "", contextIndex, contextType));
                }
            }
        }
    }
}
