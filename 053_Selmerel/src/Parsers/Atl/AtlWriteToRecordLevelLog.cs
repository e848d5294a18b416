/*
 * Models writing a record-level log file and renders it as script code, a header and a readable
 * sentence. The script code is WRITE LOG with TYPE, LIMIT and an optional GENERATE NEW. Accept
 * visits the file info through the base class before calling WriteToRecordLevelLog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Parsers.Atl;

public class AtlWriteToRecordLevelLog : AtlWriteToFile
{

	public override string CommandName => Localizable.Commands.AtlWriteToLog.MenuItemText;

	public override void Accept(AtlVisitor visitor)
	{
		base.Accept(visitor);
		visitor.WriteToRecordLevelLog(this);
	}
	/// <summary>
	/// Display phrase for each log type, which OnGenerateCode upper-cases. For example,
	/// ErrorAndWarning gives "ERRORS AND WARNINGS". A LogType not listed makes the indexer throw
	/// KeyNotFoundException.
	/// </summary>
	private static readonly IDictionary<LogType, string> LogTypes = new Dictionary<LogType, string>
	{
		{LogType.Error, "Errors"},
		{LogType.All, "All"},
		{LogType.Warning, "Warnings"},
		{LogType.ErrorAndWarning, "Errors And Warnings"},
	};
	
	protected override void OnGenerateCode(StringBuilder builder)
	{
		builder.Append("WRITE");

        builder.Append($"\n\tLOG {FileInfo.FilePathExpression}");
        
        if (FileInfo is AtlRecordLevelLogFileInfo rowLevelErrorLogTarget)
        {
            builder.Append($"\n\tTYPE {LogTypes[rowLevelErrorLogTarget.RecordLogType].ToUpper()}");
            // The limit's expression text is written unchanged.
            builder.Append($"\n\tLIMIT {rowLevelErrorLogTarget.Limit.ExpressionText}");

            if (rowLevelErrorLogTarget.GenerateNewFile)
            {
	            builder.Append("\n\tGENERATE NEW");
            }
        }
        
        builder.Append(";\n");
	}
	
	protected override void OnGenerateHeaderCode(StringBuilder builder)
	{
		var file = System.IO.Path.GetFileNameWithoutExtension(FileInfo.FilePathExpression);
		// The header has the form " file [name]", with literal brackets and no SurroundWith call.
		var fileHeader = $"{" "}file{" "}[{file}]";
        
        if (IsEmbedded)
        {
	        builder.Append(fileHeader);
        }
        else
        {
	        builder.Append($"Write log {fileHeader}");
        }
	}
	
	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		
		var fileType = "LOG".ToLower().SurroundWith(" ");
		
		// Same slicing as the other writers: the first two characters and the last one are
		// dropped.
		var rawFileName = FileInfo.FilePathExpression[2..^1];
		var fileName = $" {rawFileName.SurroundWith()}";
		
		var theWord = "WRITE".ToTitleCase();
		var toWord = "TO".ToLower();
		
		var keyword = "FILE".ToLower();
		
		builder.Append($"{theWord}{" "}{toWord}{fileType}{keyword}{fileName}");
		
		// No append substitution is applied here, unlike the delimited and Excel writers.
		builder.Append(".");
		return builder.ToString();
	}

}
