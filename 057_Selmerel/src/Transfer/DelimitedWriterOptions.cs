/*
 * Holds the settings for writing delimited text files: field and record delimiters, quoting and
 * escaping, and the binary data format. The copy constructor copies them only from another
 * instance of this type, after the base classes copy theirs. RecordDelimiter and NoDelimiter are
 * tied together. FieldDelimiterString shows the delimiter in the named form the UI uses, while
 * FieldDelimiter keeps the raw value.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Options specific to a file destination writer.
    /// </summary>
    [Serializable]
    public class DelimitedWriterOptions : FileWriterOptions
    {
        [XmlAttribute] public string FieldDelimiter = ",";

        [XmlAttribute]
        public bool AlwaysWriteQuoteChar;

        [XmlAttribute]
        public DelimitedFieldEscapeType FieldEscapeType;

        /// <summary>
        /// Backing value for RecordDelimiter; it keeps its value even while NoDelimiter hides it.
        /// </summary>
        private string _RecordDelimiter = "\r\n";

        [XmlAttribute]
        public char QuoteChar = '"';

        [XmlAttribute]
        public char QuoteEscape;

        public DelimitedWriterOptions()
        {
        }

        public DelimitedWriterOptions(WriterOptions source) : base(source)
        {
            if (source is not DelimitedWriterOptions delimitedSource)
            {
                return;
            }

            // The delimiters, quoting, escaping and binary data settings are copied.
            FieldDelimiter = delimitedSource.FieldDelimiter;
            // Going through the property setter also sets NoDelimiter, to true when the source had
            // no delimiter.
            RecordDelimiter = delimitedSource.RecordDelimiter;
            QuoteChar = delimitedSource.QuoteChar;
            QuoteEscape = delimitedSource.QuoteEscape;
            FieldEscapeType = delimitedSource.FieldEscapeType;
            AlwaysWriteQuoteChar = delimitedSource.AlwaysWriteQuoteChar;
            BinaryDataFormat = delimitedSource.BinaryDataFormat;
        }

        [XmlAttribute]
        public string RecordDelimiter
        {
            // A null delimiter and NoDelimiter mean the same thing. The getter returns null
            // whenever NoDelimiter is true, even if the backing field still holds "\r\n", and each
            // assignment resets NoDelimiter to match the new value.
            get => NoDelimiter ? null : _RecordDelimiter;
            set
            {
                _RecordDelimiter = value;
                NoDelimiter = value == null;
            }
        }

        [XmlAttribute]
        public bool NoDelimiter { get; set; }

        [XmlAttribute]
        public BinaryDataFormat BinaryDataFormat { get; set; }

        /// <summary>
        /// Gets or sets the field delimiter string. FieldDelimiter string is used in the UI to populate the dropdown list.
        /// </summary>
        /// <value>The field delimiter string.</value>
        [XmlAttribute]
        public string FieldDelimiterString
        {
            get
            {
                // Converts the raw delimiter to its named form when Common knows one; otherwise
                // the raw delimiter is returned as is.
                var value = Common.GetFieldDelimterStringFromValue(FieldDelimiter);

                if (!string.IsNullOrEmpty(value))
                {
                    return value;
                }

                return FieldDelimiter;
            }

            // Stores the raw delimiter that Common derives from the display string.
            set => FieldDelimiter = Common.GetFieldDelimterValueFromString(value);
        }

    }
}
