/*
 * Configures a delimited text step whose reader and writer options always share one field
 * delimiter, quote character and record delimiter, so parsing and building stay symmetric.
 * DataPattern chooses how text maps to records: single record, multiple records, or field arrays,
 * where each field holds a list of values spread across several records. The item hands itself to
 * a DelimitedParserProcessor at run time, and Verify adds field-array checks after the base
 * checks.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("DelimitedParser")]
    [PreviousType(typeof(DataflowItemDataDelimitedParser), typeof(ParserConverter5To6), false, ForceConversion = true)]
    public class DataflowItemDataDelimitedParser : DataflowItemDataParserFlat
    {
        public DataflowItemDataDelimitedParser()
        {
            Layout = new DelimitedLayout();
            Layout.SuppressLayoutBuilding = true;

            // Both default to a comma, so choosing FieldArrays without changing one of them makes
            // Verify report that the two delimiters are equal.
            FieldValueDelimiter = ",";
            ArraySeparator = ",";
        }

        public override TextOperationType TextOperationType => TextOperationType.Parse;

        protected override RecordType RecordType => RecordType.Delimited;

        /// <summary>
        /// Relies on Layout still being the DelimitedLayout set in the constructor; any other
        /// layout type throws InvalidCastException here.
        /// </summary>
        private DelimitedLayout DelimitedLayout => (DelimitedLayout)Layout;

        public string FieldDelimiter
        {
            get => DelimitedLayout.ReaderOptions.FieldDelimiter;
            // Assignment chains right to left, so the reader gets the value first and the writer
            // copies it; the getter reads only the reader side.
            set => DelimitedLayout.WriterOptions.FieldDelimiter = DelimitedLayout.ReaderOptions.FieldDelimiter = value;
        }

        public char QuoteChar
        {
            get => DelimitedLayout.ReaderOptions.QuoteChar;
            set => DelimitedLayout.WriterOptions.QuoteChar = DelimitedLayout.ReaderOptions.QuoteChar = value;
        }

        public override string RecordDelimiter
        {
            get => DelimitedLayout.ReaderOptions.RecordDelimiter;
            set => DelimitedLayout.WriterOptions.RecordDelimiter = DelimitedLayout.ReaderOptions.RecordDelimiter = value;
        }

        public override bool SupportsTreeLayout => false;

        /// <summary>
        /// Derived from DataPattern: MultipleRecords and FieldArrays give true, SingleRecord and
        /// any other value give false.
        /// </summary>
        public override bool IsMultipleRecords
        {
            get
            {
                switch(DataPattern)
                {
                    case ParserDataPattern.MultipleRecords:
                    case ParserDataPattern.FieldArrays:
                        return true;

                    default:
                        return false;
                }
            }
        }
        
        public ParserDataPattern DataPattern { get; set; }

        public string FieldValueDelimiter { get; set; }
        public string ArraySeparator { get; set; } 

        /// <summary>
        /// A new array is built on each call, so callers may change the result without touching the
        /// item.
        /// </summary>
        public override FieldPropertyTypes[] SupportedFieldProperties
        {
            get
            {
                List<FieldPropertyTypes> properties = new List<FieldPropertyTypes>
                {
                    FieldPropertyTypes.Name,
                    FieldPropertyTypes.Header,
                    FieldPropertyTypes.DataType,
                    FieldPropertyTypes.Format,
                    FieldPropertyTypes.Description
                };

                return properties.ToArray();
            }
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new DelimitedParserProcessor(this, context);
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // Runs after the base checks, so base messages are listed before any field-array
            // message.
            VerifyFieldARray(name, verifier);
        }

        private void VerifyFieldARray(string name, FlowDocumentVerifier verifier)
        {
            // The array delimiters matter only in the FieldArrays pattern; every other pattern
            // skips these checks.
            if (DataPattern != ParserDataPattern.FieldArrays)
            {
                return;
            }

            // Returning after the missing-value message keeps a second, equality message from
            // being added for the same fault, for example when both are empty.
            if (string.IsNullOrEmpty(FieldValueDelimiter) || string.IsNullOrEmpty(ArraySeparator))
            {
                verifier.AddMessage(name, Selmerel.Localization.Localizable.Messages.WhenDataPatternFieldArraysIsSelectedFieldValueDelimiterAndArraySeparatorMustBeSpecified.Text);
                return;
            }

            // The two must differ because the processor splits text first by ArraySeparator and
            // then each piece by FieldValueDelimiter; with "," for both, each piece would already
            // hold a single value.
            if (FieldValueDelimiter == ArraySeparator)
            {
                verifier.AddMessage(name, Selmerel.Localization.Localizable.Messages.FieldValueDelimiterCannotBeTheSameAsArraySeparator.Text);
            }
        }
    }
}
