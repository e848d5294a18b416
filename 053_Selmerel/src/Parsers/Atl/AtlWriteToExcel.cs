/*
 * Models writing to an Excel file and renders itself as script code, a file header and a readable
 * sentence. The script code is WRITE EXCEL with optional APPEND, WORKSHEET and START ADDRESS. The
 * three renderings match the delimited writer except for the type word and the Excel-only options.
 * Accept visits the file info through the base class before calling WriteToExcel.
 */
using System.IO;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public class AtlWriteToExcel : AtlWriteToFile
{
	public override string CommandName => Localizable.Commands.AtlWriteToExcel.TooltipText;

	public override void Accept(AtlVisitor visitor)
	{
		base.Accept(visitor);
		visitor.WriteToExcel(this);
	}

	protected override void OnGenerateCode(StringBuilder builder)
	{
		builder.Append("WRITE");

        builder.Append($"\n\tEXCEL {FileInfo.FilePathExpression}");

        // Append
        if (FileInfo?.IsAppend == true)
        {
            builder.Append("\n\tAPPEND");
        }
        
        // Worksheet
        // Start Address
        if (FileInfo is AtlExcelFileInfo targetExcelFile)
        {
            // The worksheet is written from RawExpressionText, but only when its parsed
            // ExpressionText is non-empty.
            if (!string.IsNullOrEmpty(targetExcelFile.Worksheet?.Expression?.ExpressionText))
            {
                builder.Append($"\n\tWORKSHEET {targetExcelFile.Worksheet.RawExpressionText}");
            }

            // The start address is written only when it has text, using
            // GetLiteralStringWithQuotes.
            if (!string.IsNullOrEmpty(targetExcelFile.StartAddress?.ExpressionText))
            {
                builder.Append($"\n\tSTART ADDRESS {targetExcelFile.StartAddress.GetLiteralStringWithQuotes()}");
            }
        }
        
        builder.Append(";\n");
	}
	
	/// <summary>
	/// Generates code for the header section of an ATL script.
	/// </summary>
	protected override void OnGenerateHeaderCode(StringBuilder builder)
	{
		// The name is taken from the path expression text without its directory or extension.
		var file = System.IO.Path.GetFileNameWithoutExtension(FileInfo.FilePathExpression);

		string fileHeader = "FILE".ToLower().SurroundWith(" ") + file.SurroundWith();
        
        // Embedded commands get only the file part. Standalone commands are prefixed with "Write
        // excel".
        if (IsEmbedded)
        {
	        builder.Append(fileHeader);
        }
        else
        {
	        builder.Append("Write excel");
	        builder.Append($"{fileHeader}");
        }
	}
	
	public override string ToString()
	{
		var builder = new StringBuilder();

		var fileType = "EXCEL".ToLower().SurroundWith(" ");

		// Drops the first two characters and the last one. Text shorter than two characters makes
		// the range throw.
		var rawFileName = FileInfo.FilePathExpression[2..^1];
		var fileName = $" {rawFileName.SurroundWith()}";

		var theWord = "WRITE".ToTitleCase();
		var toWord = "TO".ToLower();

		var keyword = "FILE".ToLower();
		

		builder.Append($"{theWord}{" "}{toWord}{fileType}{keyword}{fileName}");

		// In append mode, this replaces every occurrence of the write word with the append word.
		AddAppendKeyword(ref builder);
		builder.Append(".");

		return builder.ToString();
	}
}
