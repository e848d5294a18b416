/*
 * Models writing to a delimited file and renders itself three ways. It produces script code (WRITE
 * DELIMITED, with optional APPEND and row or column delimiters), a header naming the file, and a
 * readable sentence from ToString. Accept visits the file info through the base class before
 * calling WriteToDelimited.
 */
using System.IO;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public class AtlWriteToDelimited : AtlWriteToFile
{
	public override string CommandName => Localizable.Commands.AtlWriteToDelimited.TooltipText;

	public override void Accept(AtlVisitor visitor)
	{
		base.Accept(visitor);
		visitor.WriteToDelimited(this);
	}

	protected override void OnGenerateCode(StringBuilder builder)
	{
		builder.Append("WRITE");

		// The path expression text is written unchanged, so it keeps its own quoting.
		builder.Append($"\n\tDELIMITED {FileInfo.FilePathExpression}");

		// Append
        if (FileInfo?.IsAppend == true)
        {
            builder.Append("\n\tAPPEND");
        }

        // DELIMITER
        if (FileInfo is AtlDelimitedFileInfo targetDelimitedFile && targetDelimitedFile.FileDelimiters != null)
        {
            // DELIMITERS is written whenever FileDelimiters exists, even if both the row and
            // column delimiters are null.
            builder.Append("\n\tDELIMITERS");
            if (targetDelimitedFile.FileDelimiters.RowDelimiter != null)
            {
                builder.Append($" ROW {targetDelimitedFile.FileDelimiters.RowDelimiter.GetLiteralStringWithQuotes()}");
            }

            if (targetDelimitedFile.FileDelimiters.ColumnDelimiter != null)
            {
                builder.Append($" COLUMN {targetDelimitedFile.FileDelimiters.ColumnDelimiter.GetLiteralStringWithQuotes()}");
            }
        }
		
		builder.Append(";\n");
	}
	
    protected override void OnGenerateHeaderCode(StringBuilder builder)
    {
        // GetFileNameWithoutExtension strips the directory and extension from the path expression
        // text before the name is wrapped.
        string fileHeader = "FILE".ToLower().SurroundWith(" ") + System.IO.Path.GetFileNameWithoutExtension(FileInfo.FilePathExpression).SurroundWith();
        
        // Embedded commands get only the file part. Standalone commands are prefixed with "Write
        // delimited".
        if (IsEmbedded)
        {
            builder.Append(fileHeader);
        }
        else
        {
            builder.Append($"{"Write"}{" "}{"DELIMITED".ToLower()}{fileHeader}");
        }
    }

	public override string ToString()
	{
		var builder = new StringBuilder();

		var fileType = "DELIMITED".ToLower().SurroundWith(" ");

		// Drops the first two characters and the last one. For example, a 10-character text keeps
		// indices 2 to 8. Text shorter than two characters makes the range throw.
		var rawFileName = FileInfo.FilePathExpression[2..^1];
		var fileName = $" {rawFileName.SurroundWith()}";

		var theWord = "WRITE".ToTitleCase();
		var toWord = "TO".ToLower();

		var keyword = "FILE".ToLower();

		// Joins the write word, "to", the spaced type word, "file" and the wrapped name.
		builder.Append($"{theWord}{" "}{toWord}{fileType}{keyword}{fileName}");

		// In append mode, this swaps the write word for the append word everywhere in the text.
		AddAppendKeyword(ref builder);
		builder.Append(".");
		
		return builder.ToString();
	}

}
