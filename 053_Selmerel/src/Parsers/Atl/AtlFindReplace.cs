using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Localization;

namespace Selmerel.Parsers.Atl;

public class AtlFindReplace : AtlCleanseData
{
	public override string CommandName => Localizable.Commands.AtlFindReplace.MenuItemText;
    public AeConstant FindString { get; set; }
	public AeConstant ReplaceString { get; set; }
	public bool MatchCase { get; set; }
	
	public override void Accept(AtlVisitor visitor)
	{
		// The visitor sees this command before the base visits the selected columns.
		visitor.FindReplace(this);
		base.Accept(visitor);
	}
	
	protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
	{
		base.OnVerify(script, previousCommand);

		// For the find value, a null constant and a constant whose value renders empty are both
		// rejected; an empty replacement text is allowed.
		if (FindString == null || string.IsNullOrEmpty(FindString.Value?.ToString()))
		{
			script.AddError(FindString?.TextRange ?? this.TextRange, $"Find value must be provided.");
		}

		if (ReplaceString?.Value == null)
		{
			script.AddError(ReplaceString?.TextRange ?? this.TextRange, $"Replace value must be provided.");
		}
	}
	
	protected override void OnGenerateHeaderCode(StringBuilder builder)
	{
		builder.Append("Find and replace data");		
	}
	
	protected override void OnGenerateCode(StringBuilder builder)
	{
		// Make sure that both find and replace are assigned. We'll get an empty ''
		// since it is text, if there is no string present.
		if (FindString?.Value == null || ReplaceString?.Value == null)
		{
			return;
		}
		
		builder.Append($"FIND");
		builder.Append($"\n\t{FindString.GetLiteralStringWithQuotes()}");
		
		builder.Append($"\n\tREPLACE WITH {ReplaceString.GetLiteralStringWithQuotes()}");
		if (MatchCase)
		{
			builder.Append("\n\tMATCH CASE");
		}
		
		// The FOR clause is written only when columns are selected.
		if (Columns?.Nodes?.Count > 0)
		{
			builder.Append($"\n\tFOR {string.Join(", ", Columns.Nodes.Select(item => "[" + item.Name.Token + "]"))}");
		}
		
		AppendOptionalDestinationDataset(builder, DestinationDataset);
		builder.Append(";\n");
	}
	
	public override string ToString()
	{
		var builder = new StringBuilder();
		
		// Make sure that both find and replace are assigned. We'll get an empty ''
		// since it is text, if there is no string present.
		if (FindString?.Value == null || ReplaceString?.Value == null)
		{
			return string.Empty;
		}

        var replace = "REPLACE".ToTitleCase();
        var with = "WITH".ToLower();

        var findString = FindString?.Value?.ToString()?.SurroundWith("'");
        var replaceString = ReplaceString?.Value?.ToString()?.SurroundWith("'");

		builder.Append($"{replace} {findString} {with} {replaceString}");
		
		if (MatchCase)
		{
			var maintainCase = "Maintaining case".ToLower();

			builder.Append($", {maintainCase}");
		}
		
		AppendColumnNames(builder);
		builder.Append($".");
		
		return builder.ToString();
	}
}
