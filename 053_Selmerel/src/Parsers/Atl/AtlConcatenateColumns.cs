/*
 * Defines a command that joins two or more source columns into one new destination column, with a
 * delimiter between each value. Accept visits the source and destination columns. When there are
 * at least two sources, it also builds the text of a Concatenate call and parses it into
 * Expression, so Expression is only set after Accept has run. OnVerify checks that expression only
 * when it exists. BuildInfo adds the destination column to the metadata. OnGenerateCode writes the
 * CONCATENATE script statement, and ToString writes the matching plain sentence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Parsers.Aql;

namespace Selmerel.Parsers.Atl;

public class AtlConcatenateColumns : AtlCommand, ISupportsDestinationDataset
{
	public override string CommandName => Localizable.Commands.AtlConcatenateColumns.MenuItemText;
    public AtlSelectedColumns Columns { get; } = new();

	public AtlConcatenateColumns(IEnumerable<AtlColumn> columns, AeConstant delimiter, AtlColumn destinationColumn)
	{
		Columns.Nodes.AddRange(columns);
		
		Delimiter = delimiter;
		DestinationColumn = destinationColumn;
	}
	
	public AtlColumn DestinationColumn { get; }
	
	public AeConstant Delimiter { get; }
	
	/// <summary>
	/// Each access builds a new constant whose token is the quoted comma and whose value is the
	/// bare comma.
	/// </summary>
	public static AeConstant DefaultDelimiter => new("','", ",", true);
	public AtlExpression Expression { get; private set; }
	
	public override void Accept(AtlVisitor visitor)
	{
		Columns.Accept(visitor);
		DestinationColumn.Accept(visitor);
		// With a single source column no expression is built, so Expression stays null, or keeps
		// whatever an earlier visit set, and OnVerify skips the expression check.
		if (Columns.Nodes.Count > 1)
		{
			Expression = new AtlExpression(LangProcessor.ParseExpression(GetMergeExpression()));
		}
		Expression?.Accept(visitor);
		visitor.ConcatenateColumns(this);
	}
	
	public override bool ChangesMeta => true;

	public AeIdentifier DestinationDataset { get; set; }

	private string GetMergeExpression()
    {
        // Each name is wrapped in square brackets so that names containing spaces or symbols still
        // parse as column references.
        var columnNames = Columns.Nodes.Select(item => $"[{item.Name.Token}]").ToList();
		// The delimiter token sits between every pair of names, e.g. columns A, B, C with ',' give
		// "Concatenate([A],',',[B],',',[C])".
		string expr = string.Join("," + Delimiter.Token + ",", columnNames);
		return $"Concatenate({expr})";
    }
	
	public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
	{
		// The command only adds the destination column, so BuildInfo delegates to the base
		// AddColumn helper.
		return AddColumn(script, previousCommand, DestinationColumn);
	}
	
	protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
	{
		script.VerifyElementsExist(Columns.Nodes, previousCommand);
		script.VerifyDestinationColumn(DestinationColumn, previousCommand);
		
		if (Expression != null)
		{
			script.VerifyExpression(this, Expression, previousCommand);
		}
	}
	
	protected override void OnGenerateCode(StringBuilder builder)
	{
		builder.Append("CONCATENATE");
		builder.Append("\n\tCOLUMNS");
		// Columns is always set by its initializer, so only Nodes can be null here. For example,
		// columns A and B give " [A], [B]".
		var columns = Columns?.Nodes?.Select(node => $"[{node.Name.Token}]").ToList();
		builder.Append($" {string.Join(", ", columns)}");
		
		// A null delimiter leaves out the DELIMITER clause entirely rather than writing an empty
		// one.
		if (Delimiter != null)
		{
			builder.Append($"\n\tDELIMITER {Delimiter.GetLiteralStringWithQuotes()}");
		}

		// Without a destination name the AS clause is left out.
		if (DestinationColumn?.Name != null)
		{
			builder.Append($"\n\tAS [{DestinationColumn.Name.Token}]");
		}

		AppendOptionalDestinationDataset(builder, DestinationDataset);
		builder.Append(";\n");
	}
	
	protected override void OnGenerateHeaderCode(StringBuilder builder)
	{
		builder.Append($"Concatenate {"COLUMNS".ToLower()}");
	}
	
	public override string ToString()
	{
		var builder = new StringBuilder();

		builder.Append($"Create a new column ");
		if (DestinationColumn?.Name != null)
		{
			builder.Append($"[{DestinationColumn.Name.Token}] ");
		}

		builder.Append("by combining");
		builder.Append(" ");
		var columns = Columns?.Nodes?.Select(node => $"[{node.Name.Token}]").ToList();
		builder.Append($"{string.Join(", ", columns)}");
		
		builder.Append($".");
		
		return builder.ToString();
	}
}
