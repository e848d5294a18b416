using Selmerel.RulesEngine;

using System.Text;

namespace Selmerel.Parsers.Atl;

/// <summary>
/// Represents Distinct command.
/// </summary>
public class AtlDistinct : AtlCommand, ISupportsDestinationDataset
{
    /// <summary>
    /// Gets the columns to which Distinct condition will be applied.
    /// </summary>
    public AtlSelectedColumns Columns { get; } = new();

    /// <summary>
    /// Inititializes new instance of AtlDistinct class.
    /// </summary>
    /// <param name="columns"></param>
    public AtlDistinct(IEnumerable<AtlColumn> columns)
    {
        Columns.Nodes.AddRange(columns);
    }

    /// <summary>
    /// Inititializes new instance of AtlDistinct class.
    /// </summary>
    /// <param name="columns"></param>
    public AtlDistinct(AtlSelectedColumns columns)
    {
        // This replaces the default instance, so the node list given by the caller is shared with
        // it.
        Columns = columns;
    }
    
    /// <summary>
    /// Gets or sets dataset that will be created if this command succeeds.
    /// </summary>
    public AeIdentifier DestinationDataset { get; set; }

    public override void Accept(AtlVisitor visitor)
    {
        visitor.Distinct(this);
    }

    /// <summary>
    /// Existence is checked against the incoming layout before duplicates are checked, so a missing
    /// column and a repeated column are each reported.
    /// </summary>
    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        Columns.Nodes.ForEach(item => script.VerifyElementExists(item, previousCommand.Meta));
        script.CheckForDuplicates(Columns.Nodes);
    }

    /// <summary>
    /// Produces "DISTINCT\n\tON [a], [b]" followed by the optional destination and ";\n".
    /// </summary>
    protected override void OnGenerateCode(StringBuilder builder)
    {
        builder.Append("DISTINCT");
        builder.Append("\n\tON");

        // With no columns, the output still has a space after ON and an empty list.
        var nodeNames = Columns.Nodes?.Select(node => $"[{node.Name.Token}]");
        if (nodeNames!= null)
            builder.Append($" {string.Join(", ", nodeNames)}");

        AppendOptionalDestinationDataset(builder, DestinationDataset, false);
        builder.Append(";\n");
    }

    protected override void OnGenerateHeaderCode(StringBuilder builder)
    {
        builder.Append("Distinct column(s)");
    }

    /// <summary>
    /// Produces text such as "Distinct on [a], [b].", which uses the same bracketed names as the
    /// script.
    /// </summary>
    public override string ToString()
    {
        StringBuilder atlDistinctBuilder = new StringBuilder();
        atlDistinctBuilder.Append("Distinct");
        atlDistinctBuilder.Append(" on");

        var nodeNames = Columns.Nodes?.Select(node => $"[{node.Name.Token}]");
        if (nodeNames != null)
            atlDistinctBuilder.Append($" {string.Join(", ", nodeNames)}");

        atlDistinctBuilder.Append(".");

        return atlDistinctBuilder.ToString();
    }
}
