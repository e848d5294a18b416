using Selmerel.Core;
using System;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    [Serializable]
    public class ExcelReaderOptions : FileReaderOptions
    {
        [XmlAttribute] public string StartAddress;
        [XmlAttribute] public int ConsecutiveBlankRowsToMarkEOF = 1;

        public ExcelReaderOptions()
        {
            // Spreadsheet sources treat the first row as headers by default.
            FirstRowContainsHeaders = true;
        }

        public ExcelReaderOptions(string filePath)
        {
            FilePathResolved = new FilePath(filePath, true);
            FirstRowContainsHeaders = true;
        }

        public ExcelReaderOptions(ReaderOptions source) : base(source)
        {
            if (source is not ExcelReaderOptions opt) return;
            ConsecutiveBlankRowsToMarkEOF = opt.ConsecutiveBlankRowsToMarkEOF;
            StartAddress = opt.StartAddress;
            Sheet = opt.Sheet;
            ReadAllSheets = opt.ReadAllSheets;
        }

        [XmlAttribute] public string Sheet { get; set; }
        [XmlAttribute] public bool ReadAllSheets { get; set; }

        public override void Clear()
        {
            base.Clear();
            ConsecutiveBlankRowsToMarkEOF = 1;
            StartAddress = string.Empty;
            Sheet = string.Empty;
        }

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);

            VerifyCellAddress(context, Localization.Localizable.Strings.StartAddress, contextIndex, contextType, StartAddress);

            // The allowed range is 0 to 100 inclusive.
            int consecutiveCount = ConsecutiveBlankRowsToMarkEOF;
            if (consecutiveCount < 0 || consecutiveCount > 100)
            {
                context.Errors.Add(new VerificationMessage(Localization.Localizable.Messages.InvalidValueInConsecutiveBlankRowsToMarkEOF_ValueMustBeBetween0And100.Text));
            }
        }

        private void VerifyCellAddress(VerificationContext context, string contextString, int contextIndex, object contextType, string address)
        {
            // An empty address is allowed and is not checked.
            if (string.IsNullOrEmpty(address)) return;

            if (ExcelAddress.SplitAddress(address) == null)
            {
                context.Errors.Add(new VerificationMessage(string.Format(Localization.Localizable.Messages.InvalidAddressP0.Text, address), contextString, contextIndex, contextType));
            }
        }
    }


    /// <summary>
    /// A zero-based column and row on a sheet.
    /// </summary>
    [Serializable]
    internal class ExcelAddress
    {
        [XmlAttribute] public int Column;
        [XmlAttribute] public int Row;

        public ExcelAddress()
        {
        }

        public ExcelAddress(int column, int row)
        {
            Column = column;
            Row = row;
        }

        public ExcelAddress(ExcelAddress source)
        {
            Column = source.Column;
            Row = source.Row;
        }

        /// <summary>
        /// Parses an address such as "B3" into column 1, row 2. Letters must come first and be
        /// followed only by digits, so "3B" and "B3X" return null.
        /// </summary>
        public static ExcelAddress SplitAddress(string address)
        {
            string colString = String.Empty;
            string rowString = String.Empty;

            int column, row;

            foreach (char c in address)
            {
                if (Char.IsLetter(c))
                {
                    colString += c;
                }
            }

            int colStrLen = colString.Length;
            // Only one or two column letters are accepted.
            if (colStrLen > 2 || colStrLen == 0)
            {
                return null;
            }

            // "A" gives 0. With two letters, "AB" gives (0+1)*26+1 = 27 and "IV" gives 255.
            column = Char.ToUpper(colString[0]) - 65;
            if (colString.Length > 1)
            {
                column = ((column + 1) * 26) + (Char.ToUpper(colString[1]) - 65);
            }

            // Column indexes of 256 or more are rejected.
            if (column >= 256)
            {
                // invalid address 
                return null;
            }

            // Scanning starts right after the letters. Any non-digit in this part makes the
            // address invalid.
            for (int i = colStrLen; i < address.Length; i++)
            {
                if (Char.IsDigit(address[i]))
                {
                    rowString += address[i];
                }
                else
                {
                    return null;
                }
            }

            if (String.IsNullOrEmpty(rowString))
            {
                return null;
            }

            // The row is converted to zero-based, so row numbers up to 65536 are accepted.
            row = Convert.ToInt32(rowString) - 1;
            if (row <= 65535)
            {
                return new ExcelAddress(column, row);
            }
            else
            {
                return null;
            }
        }
    }
}
