/*
 * Writes records as delimited text lines. The header joins the headers of the writable fields with
 * the field delimiter, where "#9" stands for a tab. Each record is written depth-first: first its
 * own line, then its non-null referenced records, then its child records, each line ending in the
 * record delimiter. GetFieldText turns each value into text, and BuildFieldString then escapes it
 * or wraps it in the text qualifier, as the options choose. Open converts the record delimiter
 * before the base open, and ProcessHeader skips the header when appending to a non-empty file.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;

namespace Selmerel.Transfer
{
    /// <summary>
    /// This class defines a DelimitedWriter object.
    /// </summary>
    internal class DelimitedWriter : FileWriter
    {
        public DelimitedWriter(DelimitedLayout layout, IFlowRuntimeContext context) : base(layout, layout.WriterOptions.FilePathResolved.UncPath, layout.WriterOptions, context)
        {
            Context = context;
        }

        public DelimitedWriter(DelimitedWriterOptions options, string filePath) : base(options, filePath)
        {
        }
        public DelimitedWriter(DelimitedLayout layout, string filePath, DelimitedWriterOptions options, IFlowRuntimeContext context = null) : base(layout, filePath, options, context)
        {
        }

        public new DelimitedLayout Layout
        {
            // A layout of another type reads back as null, because the cast uses "as".
            get => _Layout as DelimitedLayout;
            set => _Layout = value;
        }
        public new DelimitedWriterOptions Options
        {
            get => _Options as DelimitedWriterOptions;
            set => _Options = value;
        }

        public override void Open()
        {
            // The record delimiter is converted before opening, so every header and record line
            // uses the converted form.
            Options.RecordDelimiter = Core.ValueConverter.ConvertRecordDelimiter(Options.RecordDelimiter);
            base.Open();
        }

        /// <summary>
        /// Write header to file
        /// </summary>
        public override void WriteHeader()
        {
            try
            {
                string header = BuildHeader(Layout, Options);
                StreamWriter.Write(header);
            }
            catch (IOException e)
            {
                // IO errors are rethrown with the writer's name attached.
                throw new TransferException(string.Format(Localizable.Messages.ErrorWritingToFile_P0.Text, e.Message), e, this.Name);
            }
        }

        internal string BuildHeader() => BuildHeader(Layout, Options);

        /// <summary>
        /// Joins the writable headers. For example, fields A and B with delimiter "," and record
        /// delimiter CRLF give "A,B" followed by CRLF.
        /// </summary>
        public static string BuildHeader(DelimitedLayout layout, DelimitedWriterOptions options)
        {
            var header = new StringBuilder();

            bool first = true;
            foreach (var field in layout.Fields.Cast<DelimitedLayoutField>().Where(field => field.IsWritable))
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    header.Append(options.FieldDelimiter == "#9" ? "\t" : options.FieldDelimiter);
                }

                header.Append(field.Header);
            }

            header.Append(options.RecordDelimiter);

            return header.ToString();
        }

        /// <summary>
        /// In escape mode, the escape character is put before any escape character, before any
        /// character equal to the first character of the field delimiter (a tab for "#9"), and
        /// before any character equal to the first of the record delimiter. With escape "\" and
        /// delimiter ",", the text a,b becomes a\,b.
        /// </summary>
        internal static string BuildEscapedString(string data, DelimitedWriterOptions options)
        {
            char escapeChar = options.QuoteEscape;

            StringBuilder outputData = new StringBuilder(data.Length);

            if (options.AlwaysWriteQuoteChar)
            {
                outputData.Append(options.QuoteChar);
            }

            foreach (char c in data)
            {
                if (c == escapeChar || c == (options.FieldDelimiter == "#9" ? '\t' : options.FieldDelimiter[0]) || c == options.RecordDelimiter[0])
                {
                    outputData.Append(escapeChar);
                }

                outputData.Append(c);
            }

            if (options.AlwaysWriteQuoteChar)
            {
                outputData.Append(options.QuoteChar);
            }

            return outputData.ToString();
        }

        internal static string BuildFieldString(string data, DelimitedWriterOptions options)
        {
            string rtn;

            // FieldEscapeType picks between escaping single characters and wrapping the whole
            // value in the text qualifier.
            if (options.FieldEscapeType == DelimitedFieldEscapeType.UseEscapeCharacter)
            {
                rtn = BuildEscapedString(data, options);
            }
            else
            {
                rtn = SurroundWithTextQualifier(data, options);
            }

            return rtn;
        }

        /// <summary>
        /// Surrounds data with TextQualifier and qualifies internal quotes depending
        /// on options
        /// </summary>
        /// <param name="data">data to surround and qualify</param>
        /// <param name="options">writer options</param>
        /// <returns>a qualified string</returns>
        internal static string SurroundWithTextQualifier(string data, DelimitedWriterOptions Options)
        {
            // Is this a null string. This indicates a value of null.
            // Strings that are empty will be "" no matter the option.
            if (!string.IsNullOrWhiteSpace(Options.NullText))
            {
                // A value already equal to the null text or the empty-quoted text is passed
                // through, so it is not quoted a second time.
                if (data == Options.NullText || data == FileWriterOptions.EmptyQuotedText)
                {
                    return data;
                }
            }

            // Is this an empty string.
            if (string.IsNullOrEmpty(data))
            {
                // Empty text is resolved in order: the empty-quoted text, then NullText, then two
                // quote characters, then nothing.
                if (Options.WriteNullStringAsEmptyString)
                {
                    return FileWriterOptions.EmptyQuotedText;
                }

                if (!string.IsNullOrWhiteSpace(Options.NullText))
                {
                    return Options.NullText;
                }

                if (Options.AlwaysWriteQuoteChar && Options.QuoteChar != 0)
                {
                    return new string(Options.QuoteChar, 2);
                }

                return string.Empty;
            }

            // No text qualification so no need to handle quotes or quote escapes
            if (Options.QuoteChar == 0)
            {
                return data;
            }

            // Quoting is applied only when Common.HasQuoteOrDelimiter finds the quote character or
            // a delimiter in the text.
            bool hasQuoteOrDelimiter = Common.HasQuoteOrDelimiter(Options.QuoteChar, data, Options.FieldDelimiter, Options.RecordDelimiter);

            if (hasQuoteOrDelimiter)
            {
                StringBuilder outputData = new StringBuilder(data.Length + 4);

                outputData.Append(Options.QuoteChar);

                foreach (char c in data)
                {
                    if (c == Options.QuoteChar)
                    {
                        // Each quote is doubled, or prefixed with QuoteEscape when one is set.
                        // With quote " and no escape, the text a"b becomes "a""b".
                        outputData.Append(Options.QuoteEscape == 0 ? Options.QuoteChar : Options.QuoteEscape);
                    }

                    outputData.Append(c);
                }

                outputData.Append(Options.QuoteChar);

                return outputData.ToString();
            }
            if (Options.AlwaysWriteQuoteChar)
            {
                return $"{Options.QuoteChar}{data}{Options.QuoteChar}";
            }
            return data;
        }

        public override void GetRecordText(RecordObject record, StringBuilder sb)
        {
            GetRecordText(record, sb, Layout);
        }

        public void GetRecordText(RecordObject record, StringBuilder sb, DelimitedLayout layout)
        {
            // Referenced records beyond the layout's referenced count are skipped, and each child
            // record uses the child layout at the same index.
            AddRecordText(record, sb, layout.WriterOptions, layout);

            //Iterate through the referenced fields
            for (int i = 0; i < record.Meta.Referenced.Count; i++)
            {
                //Check if the object refenced isn't null (as it could be since its hierarchical)
                //and then go deeper recursively
                if (!record.IsReferencedNull(i) && layout.Referenced.Count > i)
                {
                    GetRecordText((RecordObject)record.GetReferenced(i), sb, layout.GetReferencedAt(i) as DelimitedLayout);
                }
            }

            //Iterate through the child records
            for (int i = 0; i < record.Meta.Children.Count; i++)
            {
                //Go deeper recursively
                foreach (RecordObject childItem in record.GetChild(i))
                {
                    GetRecordText(childItem, sb, layout.GetChildAt(i) as DelimitedLayout);
                }
            }
        }

        public static void AddRecordText(RecordObject record, StringBuilder textBuilder, DelimitedWriterOptions options, DelimitedLayout layout = null)
        {
            // "#9" is turned into a real tab once, before the loop.
            string fieldDelimiter = options.FieldDelimiter == "#9" ? "\t" : options.FieldDelimiter;
            int i = 0;

            for (int j = 0; j < record.Meta.Elements.Count; j++)
            {
                // Values are read by index j, so when a layout is given its Fields must line up
                // with record.Meta.Elements.
                DelimitedLayoutField field = layout == null ? (DelimitedLayoutField)record.Meta.Elements[j] : (DelimitedLayoutField)layout.Fields[j];
                if (!field.IsWritable)
                {
                    continue;
                }

                // i counts only written fields, so a delimiter goes before every written field
                // except the first, even when non-writable fields lie between them.
                i++;
                string fieldText = GetFieldText(record, record[j], field, options);
                if (i > 1 && fieldDelimiter != "\uFFFF\uFFFF") textBuilder.Append(fieldDelimiter);
                // Null values keep their text from GetFieldText without quoting or escaping, so a
                // null stays distinct from a quoted string.
                textBuilder.Append(record[j] == null ? fieldText : BuildFieldString(fieldText, options));
            }

            textBuilder.Append(options.RecordDelimiter);
        }

        /// <summary>
        /// Gets the text representation of the field value defined.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="field">The field.</param>
        /// <param name="options">The options.</param>
        /// <returns>a String value</returns>
        protected static string GetFieldText(RecordObject record, object value, BaseField field, DelimitedWriterOptions options)
        {
            // A field's custom writer takes precedence over every other conversion.
            if ((field as FileField)?.CustomWriter != null)
            {
                return ((FileField)field).CustomWriter(value);
            }
            if (field.DataType.IsEmbeddingVectorType())
            {
                // Embedding vectors use the field's destination conversion, and a null result
                // becomes empty text.
                return field.ConvertDestination(value) as string ?? string.Empty;
            }
            else
            {
                string fieldText = string.Empty;
                switch (value)
                {
                    case string str:
                        // When field type is string we just return it
                        // Quoting will be applied by BuildFieldString method
                        return str;

                    case byte[] bytes:
                        // For binary values, the bytes 0x0A and 0xFF give "0AFF" in hex mode and
                        // "Cv8=" in Base64.
                        fieldText = options.BinaryDataFormat == BinaryDataFormat.Hex
                            ? Convert.ToHexString(bytes)
                            : Convert.ToBase64String(bytes);
                        break;

                    default:
                        {
                            // Null values also reach this branch; for boolean fields they become
                            // NullText.
                            fieldText = field.DataType == DataType.Boolean
                                ? ConvertBooleanValue(field, options, value)
                                : field.ConvertDestination(value) as string;
                            break;
                        }
                }

                return fieldText;
            }
        }

        private static string ConvertBooleanValue(BaseField field, DelimitedWriterOptions options, object value)
        {
            // Null gives NullText, or empty text when that is unset. With no BooleanTrueValue, the
            // field's own conversion is used. Otherwise true gives BooleanTrueValue, and false
            // gives BooleanFalseValue or empty text.
            string nullText = options.NullText ?? string.Empty;

            if (value is null)
            {
                return nullText;
            }

            var boolValue = Convert.ToBoolean(value);

            return string.IsNullOrWhiteSpace(options.BooleanTrueValue)
                ? (string)field.ConvertDestination(value)
                : !boolValue ? options.BooleanFalseValue ?? string.Empty : options.BooleanTrueValue;
        }

        /// <summary>
        /// Writes the header to file if the configuration was set to do so.
        /// </summary>
        protected override void ProcessHeader()
        {
            try
            {
                // When appending to a file that already has content, the header is already there,
                // so it is not repeated.
                if (Options.Append && Stream.Length > 0)
                {
                    return;
                }

                var headerRow = new StringBuilder();
                bool first = true;
                foreach (var field in Layout.Fields.Cast<BaseField>().Where(item => item.IsWritable))
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        // In case field delimiter contains invalid value then no need of adding in header
                        if (Options.FieldDelimiter != "\uFFFF\uFFFF")
                        {
                            headerRow.Append(Options.FieldDelimiter == "#9" ? "\t" : Options.FieldDelimiter);
                        }
                    }

                    headerRow.Append(field.Header);
                }

                headerRow.Append(Options.RecordDelimiter);
                var header = headerRow.ToString();
                // The header goes through StreamWriter only when one exists.
                StreamWriter?.Write(header);
            }
            catch (IOException e)
            {
                throw new TransferException(string.Format(Localizable.Messages.ErrorWritingToFile_P0.Text, e.Message), e, this.Name);
            }
        }
    }
}
