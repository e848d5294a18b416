/*
 * A command that drops the listed columns and keeps the rest. It is shown to the user under the
 * remove-columns menu text. Besides the inherited duplicate and existence checks, it refuses to
 * drop every column. It generates a SELECT COLUMN EXCEPT statement, and its display text reads as
 * a removal.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Parsers.Atl;

public class AtlSelectColumnsExcept : AtlSelectColumnsBase
{
    public override string CommandName => Localizable.Commands.AtlRemoveColumns.MenuItemText;

    public AtlSelectColumnsExcept()
    {
    }

    public AtlSelectColumnsExcept(IEnumerable<AtlColumn> columns) : base(columns)
    {
    }

    public override void Accept(AtlVisitor visitor)
    {
        base.Accept(visitor);
        visitor.SelectColumnsExcept(this);
    }

    /// <summary>
    /// The metadata keeps every element except the listed names.
    /// </summary>
    public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
    {
        return BuildInfo(previousCommand, () => previousCommand
            .Dataset.Meta.SelectElementsExcept(Columns.Nodes.Select(item => item.Name.Token)));
    }

    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        base.OnVerify(script, previousCommand);

        // Skipped when errors are already recorded in Messages. Otherwise, listing as many columns
        // as exist is treated as excluding them all. For example, 3 listed out of 3 raises the
        // error.
        if (!Messages.HasErrors && Columns.Nodes.Count == previousCommand.Meta.Elements.Count)
        {
            script.AddError(TextRange, Localizable.Messages.CannotExcludeAllElements.Text);
        }
    }

    protected override void OnGenerateCode(StringBuilder builder)
    {
        builder.Append($"SELECT");
        builder.Append($"{"\n\t"}COLUMN EXCEPT");

        var columns = Columns.Nodes.Select(node => $"[{node.Name.Token}]").ToList();
        builder.Append($" {string.Join(", ", columns)}");
        AppendOptionalDestinationDataset(builder, DestinationDataset);

        builder.Append(";\n");
    }
    /// <summary>
    /// The header and the display text use "Remove" although the generated statement is a SELECT
    /// EXCEPT.
    /// </summary>
    protected override void OnGenerateHeaderCode(StringBuilder builder)
    {
        builder.Append($"{"REMOVE".ToTitleCase()}{" "}{"Column(s)".ToLower()}");
    }

    public override string ToString()
    {
        var builder = new StringBuilder();
        var firstLiteral = "REMOVE".ToTitleCase();
        var theLiteral = "THE".ToLower();
        var columnLiteral = "COLUMN".ToLower();

        var column = Columns.Nodes.Count == 1
            ? columnLiteral
            : columnLiteral + "s";

        builder.Append($"{firstLiteral}{" "}{column}{" "}");

        var columns = Columns.Nodes.Select(node => node.TokenWithBraces(BracesEnum.Square)).ToList();
        builder.Append($"{string.Join(", ", columns)}");

        builder.Append(".");
        return builder.ToString();
    }
}
