/*
 * Exposes one QA rule function that runs DelimiterDetector on a file and copies the detected field
 * delimiter, quote character and header flag into a DelimitedProperties result.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;
namespace Selmerel.Transfer.Debug_and_Test;

[RuleFunctionClass]
public static class FileTestFunctions
{
	[Function("Detects delimited file properties",
	ReturnDescription = "Detects delimited file properties such as field delimiter, first row contains header, and text qualifier")]
	[Category("QA")]
	[Parameter("File path", "Path of file containing delimited text")]
	public static DelimitedProperties DetectDelimitedFileProperties(string filePath)
	{
		var delimiterDetector = new DelimiterDetector();
		var delimiters = delimiterDetector.GetDelimiters(filePath);
		// When no delimiters are detected, the result keeps its defaults: null strings and false.
		if (delimiters == null)
		{
			return new DelimitedProperties();
		}
		// QuoteChar is a character that is converted to a one-character string for TextQualifier.
		return new DelimitedProperties
		{
			FieldDelimiter = delimiters.Field,
			TextQualifier = delimiters.QuoteChar.ToString(),
			FirstRowContainsHeader = delimiters.FirstRowHasHeader
		};
	}
}

/// <summary>
/// Plain result holder whose values are filled in by DetectDelimitedFileProperties.
/// </summary>
public class DelimitedProperties
{
	public string FieldDelimiter { get; set; }
	public bool FirstRowContainsHeader { get; set; }
	public string TextQualifier { get; set; }
}
