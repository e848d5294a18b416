/*
 * Writes fixed-width text records through the file-writer base. Each record's text comes from the
 * layout with the TruncateToLength option applied. The header row pads each field's trimmed header
 * to the field's width. Open normalizes RecordDelimiter before the base opens the file, so every
 * later write uses the converted delimiter.
 */
using System;
using System.IO;
using System.Text;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Provides the infrastructure for to concrete <see cref="FileWriter" />-specific writer components.
    /// </summary>
    internal class FixedWriter : FileWriter
    {
        #region Constructors (2)

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedWriter"/> class.
        /// </summary>
        /// <param name="layout">The layout.</param>
        public FixedWriter(FixedLayout layout, IFlowRuntimeContext context)
            : base(layout, layout.WriterOptions.FilePathResolved.UncPath, layout.WriterOptions, context)
        {
            Context = context;
        }


        public FixedWriter(FixedLayout layout, string filePath, FixedWriterOptions options,
            IFlowRuntimeContext context = null) : base(layout, filePath, options, context)
        {
        }
        #endregion Constructors

        #region Properties (2)

        public FixedLayout Layout { get => _Layout as FixedLayout;
            set => _Layout = value; }
        public FixedWriterOptions Options { get => _Options as FixedWriterOptions; 
            set => _Options = value; }

        #endregion Properties

        public override void Open()
        {
            //can be a 2 or 4 byte, so convert 
            Options.RecordDelimiter = ValueConverter.ConvertRecordDelimiter(Options.RecordDelimiter);
            // The delimiter is converted in place on the options object before the base opens the
            // stream.
            base.Open();
        }

        /// <summary>
        /// Writes only the record delimiter, if one is set, and no field text. The field headers
        /// are written by ProcessHeader.
        /// </summary>
        public override void WriteHeader()
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                if (!string.IsNullOrEmpty(Options.RecordDelimiter))
                {
                    sb.Append(Options.RecordDelimiter);
                }

                StreamWriter.Write(sb.ToString());
            }
            catch (IOException ex)
            {
                throw new TransferException(string.Format(Localization.Localizable.Messages.ErrorWritingToFile_P0.Text, ex.Message), ex, Name);
            }
        }

        public override void GetRecordText(RecordObject record, StringBuilder sb)
        {
            Layout.GetRecordText(record, sb, Options.TruncateToLength);
        }

        protected override void ProcessHeader()
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                foreach (FixedLayoutField f in Layout.Fields)
                {
                    // Each header is trimmed and then padded by the field itself, so the header
                    // row lines up with the data columns.
                    sb.Append(f.GetPaddedText(null, f.Header.Trim(), true, false));
                }

                // The delimiter follows the header only when RecordLength is 0. With a fixed
                // record length, no delimiter is appended after the header.
                if (Options.RecordLength == 0)
                {
                    sb.Append(Options.RecordDelimiter);
                }

                StreamWriter?.Write(sb.ToString());
            }
            catch (IOException ex)
            {
                throw new TransferException(string.Format(Localization.Localizable.Messages.ErrorWritingToFile_P0.Text, ex.Message), ex, Name);
            }
        }
    }

    /// <summary>
    /// A plain holder of a first-file flag, parameter values and a worksheet name, with no
    /// behaviour of its own.
    /// </summary>
    internal class MultiFileOption
    {
        public bool IsFirstFile;
        public IDataObject paramValues;
        public string Worksheet;
    }
}
