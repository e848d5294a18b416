/*
 * Splits one column's text into new String columns, one per name in NewColumns. BuildInfo adds
 * those names to the metadata, and OnVerify checks the split column and the new names. Accept
 * rebuilds SplitExpressions as a GetToken call for each new column, so each column takes the token
 * at its own position. Code generation writes a SPLIT statement with an optional INTO destination.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Localization;
using Selmerel.Parsers.Aql;

namespace Selmerel.Parsers.Atl;

public class AtlSplitColumn : AtlCommand, ISupportsDestinationDataset
{
	/// <summary>
	/// The name comes from the localized menu text, not the type name.
	/// </summary>
	public override string CommandName => Localizable.Commands.AtlSplitField.MenuItemText;

    public AtlSelectedColumns NewColumns { get; set; } = new();
    public AtlSelectedExpressions SplitExpressions { get; } = new();

    public AtlSplitColumn(AtlColumn splitColumn, AtlSelectedColumns newColumns, AeConstant splitString)
    {
        SplitColumn = splitColumn;

        NewColumns.Nodes.AddRange(newColumns.Nodes);
        SplitString = splitString;

        // Count is the number of new columns given at construction.
        Count = newColumns.Nodes.Count;
    }

    public AtlSplitColumn(AtlColumn splitColumn, AtlSelectedColumns newColumns)
    {
        SplitColumn = splitColumn;

        NewColumns.Nodes.AddRange(newColumns.Nodes);

        Count = newColumns.Nodes.Count;
    }

    public AtlColumn SplitColumn { get; set; } = null!;
    public AeConstant? SplitString { get; set; } = null!;

    public int Count { get; set; }

    public AeIdentifier? DestinationDataset { get; set; }

    public override void Accept(AtlVisitor visitor)
    {
        SplitColumn.Accept(visitor);
        NewColumns.Accept(visitor);
        // Accept rebuilds SplitExpressions, so it holds each expression once even after OnVerify
        // or an earlier visit has filled it.
        SplitExpressions.Nodes.Clear();
        SplitExpressions.Nodes.AddRange(GetSplitExpressions().Select(item => new AtlExpression(LangProcessor.ParseExpression(item))));
        visitor.SplitColumn(this);
    }

    public override bool ChangesMeta => true;

    private IEnumerable<string> GetSplitExpressions()
    {
        // Each new column's position comes from FindIndex on its name. For new columns [First] and
        // [Last] on column Full, this builds GetToken(Full, <split string>, 0) and GetToken(Full,
        // <split string>, 1).
        return NewColumns.Nodes.Select(item => $"GetToken({SplitColumn.Name.Token}, {SplitString}," +
                                               $" {NewColumns.Nodes.FindIndex(item2 => item2.Name == item.Name)})");
    }

    public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
    {
        // Every new column is added to the metadata as String.
        return BuildInfo(previousCommand,
            () => previousCommand.Dataset.Meta.AddElements(NewColumns.Nodes.Select(item => item.Name.Token), DataType.String));
    }

    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        // The split column must exist and the new names must be new, unique and valid before the
        // expressions are built.
        script.VerifyElementExists(SplitColumn, previousCommand.Meta);
        script.VerifyElementsDoNotExist(NewColumns.Nodes, previousCommand);
        script.CheckForDuplicates(NewColumns.Nodes);
        script.VerifyIfValidElementName(SplitColumn.Name);
        // The check reads the script-wide error count, so an error from any earlier command also
        // stops the expressions from being built.
        if (script.Messages.ErrorCount != 0) return;
        SplitExpressions.Nodes.AddRange(GetSplitExpressions().Select(item => new AtlExpression(LangProcessor.ParseExpression(item))));
    }

    protected override void OnGenerateCode(StringBuilder builder)
    {
        // The generated code puts SPLIT, COLUMN, ON and NAMES on their own indented lines and ends
        // with a semicolon and a newline.
        builder.Append("SPLIT");
        builder.Append($"\n\tCOLUMN [{SplitColumn.Name.Token}]");
        builder.Append($"\n\tON {SplitString.GetLiteralStringWithQuotes()}");
        builder.Append("\n\tNAMES");

        var list = NewColumns.Nodes.Select(node => $"[{node.Name.Token}]").ToList();
        builder.Append($" {string.Join(", ", list)}");
        AppendOptionalDestinationDataset(builder, DestinationDataset);
        builder.Append(";\n");
    }

    protected override void OnGenerateHeaderCode(StringBuilder builder)
    {
        var column = "COLUMN".ToLower().SurroundWith(" ");
        builder.Append($"Split{column}");
        builder.Append($"{SplitColumn.Name.Token.SurroundWith(BracesEnum.Square)}");
    }

    public override string ToString()
    {
        StringBuilder builder = new();

        // Prose form, for example: Split column [Full] into [First], [Last].
        builder.Append("Split ");
        builder.Append($"column [{SplitColumn.Name.Token}]");
        builder.Append(" into");
        builder.Append(" ");
        var list = NewColumns.Nodes.Select(node => $"[{node.Name.Token}]").ToList();
        builder.Append($"{string.Join(", ", list)}");
        builder.Append(".");

        return builder.ToString();
    }
}
