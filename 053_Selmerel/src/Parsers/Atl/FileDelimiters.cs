/*
 * Row and column delimiters for delimited files, stored as constant expressions and converted to
 * runtime values through a shared helper. The defaults are a quoted CRLF row delimiter and a comma
 * column delimiter.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl
{
    public class FileDelimiters
	{
		public FileDelimiters(AeConstant rowDelimiter, AeConstant columnDelimiter)
		{
			RowDelimiter = rowDelimiter;
			ColumnDelimiter = columnDelimiter;
		}

		public AeConstant RowDelimiter {get;}
		public AeConstant ColumnDelimiter { get; }
		
		
		public static FileDelimiters GetDefaultDelimiters() 
        {
	        var rowDelimiter = GetDefaultRowDelimiter();
	        var columnDelimiter = GetDefaultColumnDelimiter();

	        return new FileDelimiters(rowDelimiter, columnDelimiter);
        }

        public static AeConstant GetDefaultRowDelimiter() 
        {
            // The quoted CRLF is passed as both arguments, unlike the column default, whose second
            // argument is the bare comma.
            return new AeConstant( "\"\r\n\"", "\"\r\n\"", true);
        }

        public static AeConstant GetDefaultColumnDelimiter() 
        {
            return new AeConstant("','", ",", true);
        }

        public string GetColumnDelimiterValue()
        {
            // When no column delimiter is set, the helper receives null.
            return Selmerel.Core.Common.GetFieldDelimterValueFromString(ColumnDelimiter?.Value.ToString());
        }

        public string GetRowDelimiterValue()
        {
	        string noDelimiterText = Localizable.Delimiters.NoDelimiter;
	        var rowDelimiterString = RowDelimiter?.Value.ToString();
            string rowDelimiterValue = Selmerel.Core.Common.GetFieldDelimterValueFromString(rowDelimiterString);

            // The localized no-delimiter choice yields null, meaning no record delimiter; the
            // check compares the raw text, not the converted value.
            if (rowDelimiterString == noDelimiterText)
            {
                return null;
            }

            return rowDelimiterValue;
        }
	}
}
