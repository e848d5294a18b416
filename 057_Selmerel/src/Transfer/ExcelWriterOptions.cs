/*
 * Holds the Excel writer settings, the target sheet and start address, on top of the file writer
 * settings. Clear empties both, and Verify checks that any given start address can be split as an
 * Excel address.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Options specific to an Excel file writer.
    /// </summary>
    [Serializable]
    public class ExcelWriterOptions : FileWriterOptions
    {
        [XmlAttribute]
        public string StartAddress;

        [XmlAttribute]
        [Parameterize("Worksheet")]
        public string Sheet = string.Empty;

        public ExcelWriterOptions()
        { }

        public ExcelWriterOptions(WriterOptions source) : base(source)
        {
            // Only an Excel source supplies Sheet and StartAddress; other sources leave them at
            // their defaults.
            if (source is not ExcelWriterOptions excelSource)
            {
                return;
            }

            Sheet = excelSource.Sheet;
            StartAddress = excelSource.StartAddress;
        }

        internal override void Clear()
        {
            base.Clear();
            Sheet = string.Empty;
            StartAddress = string.Empty;
        }

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);

            // A null or empty start address is allowed and skips the address check.
            if (string.IsNullOrEmpty(StartAddress))
                return;

            // A null result from SplitAddress marks the address as invalid; the message includes
            // the address and is labelled as a writer options error.
            if (ExcelAddress.SplitAddress(StartAddress) == null)
            {
                context.Errors.Add(new VerificationMessage(
                    string.Format(Localizable.Messages.InvalidAddressP0.Text, StartAddress),
                    Localizable.Strings.WriterOptions, contextIndex, contextType));
            }
        }
    }
}
