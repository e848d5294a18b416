/*
 * Moves one column to a new position. The AtlMoveKeyBase subtype held in Column decides the
 * target: start, end, an index, a shift left or right, or before or after another column.
 * Verification and metadata building are delegated to that object, after checking that the moved
 * column exists. Setting DestinationDataset also copies the value into Column. Code and
 * description choose their wording by pattern matching on the subtype.
 */
using System;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public class AtlMoveColumn : AtlCommand, ISupportsDestinationDataset
{
	public override string CommandName => Localization.Localizable.Commands.AtlMoveColumn.MenuItemText;
    
	public AtlMoveColumn(AtlMoveKeyBase column)
	{
		Column = column;
	}
	
	public override void Accept(AtlVisitor visitor)
	{
	    // Accept only reports this command to the visitor and does not visit Column or its nested
	    // columns.
	    visitor.MoveColumn(this);
	}
	
	public AtlMoveKeyBase Column { get; }
	
	public override bool ChangesMeta => true;

	private AeIdentifier _destinationDataset;
	
	public AeIdentifier DestinationDataset 
	{ 
		get => _destinationDataset;
		set 
		{ 
			_destinationDataset = value; 
			// The setter dereferences Column, so the constructor's argument must not be null
			// before a destination is assigned.
			Column.DestinationDataset = value;
		}
	}
	
	protected override void OnGenerateCode(StringBuilder builder)
	{
		string GetDestinationIndex(AtlMoveKeyBase moveType)
		{
			// Missing values become placeholders such as $<Index>$, and an unmatched subtype
			// yields "Invalid". For example, a left move with displacement 2 gives "TO LEFT BY 2".
			return moveType switch
			{
				AtlMoveToStart => "TO START",
				AtlMoveToEnd => "TO END",
				AtlMoveToSpecifiedIndex toSpecifiedIndex => $"TO INDEX {toSpecifiedIndex.SpecifiedIndex?.Value ?? "$<Index>$"}",
				AtlMoveToLeft toLeft => $"TO LEFT BY {toLeft.Displacement?.Value ?? "$<Displacement>$"}",
				AtlMoveToRight toRight => $"TO RIGHT BY {toRight.Displacement?.Value ?? "$<Displacement>$"}",
				AtlMoveBeforeColumn beforeColumn => "BEFORE [" + beforeColumn.DestinationColumn.Name.Token + "]",
				AtlMoveAfterColumn afterColumn => "AFTER [" + afterColumn.DestinationColumn.Name.Token + "]",
				_ => "Invalid",
			};
		}

		builder.Append($"MOVE");
		builder.Append($"\n\tCOLUMN [{Column.Column.Name.Token}]");
		builder.Append($"\n\t{GetDestinationIndex(Column)}");
		AppendOptionalDestinationDataset(builder, DestinationDataset);
		builder.Append(";\n");
	}

	protected override void OnGenerateHeaderCode(StringBuilder builder)
	{
		builder.Append($"Move column{" "}{Column.Column.Name.Token.SurroundWithSquareBrackets()}");
	}

	protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
	{
		script.VerifyElementExists(Column.Column, previousCommand.Meta);
        // The existence check runs before the subtype's own checks.
        Column.Verify(script, previousCommand);
	}
	
	public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
	{
		return Column.BuildInfo(script, previousCommand);
	}
	
	public override string ToString()
	{
		string GetDestinationIndex(AtlMoveKeyBase moveType)
		{
			// The sentence is assembled from pieces that are empty when they don't apply. A
			// specified index of 0 gives "to", " ", "position", " ", "1", which reads "to position
			// 1".
			var to = moveType is AtlMoveToStart or AtlMoveToEnd or AtlMoveToSpecifiedIndex or AtlMoveToLeft or AtlMoveToRight ? "TO".ToLower() : string.Empty;
			var toExpr = moveType is AtlMoveToSpecifiedIndex ? " " : string.Empty;
			var the = moveType is AtlMoveToStart or AtlMoveToEnd or AtlMoveToLeft or AtlMoveToRight ? "THE".ToLower().SurroundWithSpace() : string.Empty;
			var where = moveType switch
			{
				AtlMoveToStart => "start",
				AtlMoveToEnd => "end",
				AtlMoveToSpecifiedIndex => "position",
				AtlMoveToLeft => "left",
				AtlMoveToRight => "right",
				AtlMoveBeforeColumn => "before",
				AtlMoveAfterColumn => "after",
				_ => "Invalid",
			};
			var whereExpr = moveType is AtlMoveToLeft || moveType is AtlMoveToRight || moveType is AtlMoveBeforeColumn || moveType is AtlMoveAfterColumn || moveType is AtlMoveToSpecifiedIndex ? " " : string.Empty;
			var by = moveType is AtlMoveToLeft || moveType is AtlMoveToRight ? "BY".ToLower() + " " : string.Empty;
			var index = moveType switch
			{
				AtlMoveBeforeColumn beforeColumn => $"{beforeColumn.DestinationColumn.Name.Token.SurroundWithSquareBrackets()}",
				AtlMoveAfterColumn afterColumn => $"{afterColumn.DestinationColumn.Name.Token.SurroundWithSquareBrackets()}",
				AtlMoveToLeft toLeft => $"{int.Parse((toLeft.Displacement?.Value ?? 0).ToString() ?? "0") + 1} position",
				AtlMoveToRight toRight => $"{int.Parse((toRight.Displacement?.Value ?? 0).ToString() ?? "0") + 1} position",
				AtlMoveToSpecifiedIndex toSpecifiedIndex => $"{int.Parse((toSpecifiedIndex.SpecifiedIndex?.Value ?? 0).ToString() ?? "0") + 1}",
				AtlMoveToStart => string.Empty,
				AtlMoveToEnd => string.Empty,
				_ => "Invalid",
			};
			
			return $"{to}{toExpr}{the}{where}{whereExpr}{by}{index}";
		}

		var builder = new StringBuilder();
		
		// The name is padded with spaces, so column Amt gives " [Amt] ", for example "Move [Amt]
		// to position 1".
		var destinationColumn = Column.Column.Name.Token.SurroundWithSquareBrackets().SurroundWithSpace();
		
		builder.Append($"Move{destinationColumn}{GetDestinationIndex(Column)}");
		
		return builder.ToString();
	}
}
