/*
 * A command that keeps only the listed columns, in the metadata step that follows it. The column
 * list, its visiting, and the duplicate and existence checks come from AtlSelectColumnsBase. This
 * class adds the metadata change, the SELECT COLUMN statement and the display text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Parsers.Atl;

public class AtlSelectColumns : AtlSelectColumnsBase
{
    public AtlSelectColumns()
    {
    }

    public AtlSelectColumns(IEnumerable<AtlColumn> columns) : base(columns)
    {
    }

    public override void Accept(AtlVisitor visitor)
    {
        base.Accept(visitor);
        visitor.SelectColumns(this);
    }

    public override bool ChangesMeta => true;

    /// <summary>
    /// The metadata is reduced to the listed column names by a deferred action on the previous
    /// dataset's metadata.
    /// </summary>
    public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
    {
        return BuildInfo(previousCommand, () => previousCommand
            .Dataset.Meta.SelectElements(Columns.Nodes.Select(item => item.Name.Token)));
    }

    protected override void OnGenerateCode(StringBuilder builder)
    {
        builder.Append($"SELECT");
        builder.Append($"{"\n\t"}COLUMN");

        // Columns are written in list order, each in square brackets and separated by commas.
        var columns = Columns.Nodes.Select(node => $"[{node.Name.Token}]").ToList();
        builder.Append($" {string.Join(", ", columns)}");

        AppendOptionalDestinationDataset(builder, DestinationDataset);

        builder.Append(";\n");
    }

    protected override void OnGenerateHeaderCode(StringBuilder builder)
    {
        builder.Append($"{"Select"}{" "}{"Column(s)".ToLower()}");
    }

    public override string ToString()
    {
        var builder = new StringBuilder();
        var firstLiteral = "SELECT".ToTitleCase();
        var theLiteral = "THE".ToLower();
        var columnLiteral = "COLUMN".ToLower();

        // The singular is used for exactly one column. Any other count, including zero, gives
        // "columns".
        var column = Columns.Nodes.Count == 1
            ? columnLiteral
            : columnLiteral.ToLower() + "s";

        builder.Append($"{firstLiteral}{" "}{column}{" "}");

        var columns = Columns.Nodes.Select(node => node.TokenWithBraces(BracesEnum.Square)).ToList();
        builder.Append($"{string.Join(", ", columns)}");

        builder.Append(".");
        return builder.ToString();
    }
}
