/*
 * A command that renames one column and can also change its data type or header. It changes the
 * dataset metadata. BuildInfo replaces the old element with a rebuilt one. Verification stops
 * early when the column is missing, and checks the new name only when one is given. The generated
 * script and the display text both omit the TO part when there is no new name.
 */
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public class AtlRenameColumn : AtlCommand, ISupportsDestinationDataset
{
    /// <summary>
    /// Display-text words used by ToString.
    /// </summary>
    private const string Rename = "Rename";
    private const string To = "to";

    public AtlRenameColumn(AtlColumn column)
    {
        this.Column = column;
    }

    public override string CommandName => Localizable.Commands.AtlRenameColumn.MenuItemText;
    public AtlColumn Column { get; set; }
    public AeIdentifier newColumnName { get; set; }
    public override bool ChangesMeta => true;
    public AeIdentifier DestinationDataset { get; set; }

    public override void Accept(AtlVisitor visitor)
    {
        Column.Accept(visitor);
        visitor.RenameColumn(this);
    }

    /// <summary>
    /// Each property of the rebuilt element falls back to the old element's value when the command
    /// leaves it unset. The name comes from newColumnName, the type from Column.DataType, and the
    /// header from Column.Header, which falls back only when the old element is an AtlMetaElement.
    /// The lookup uses the previous command's metadata, while the rename is applied to the previous
    /// dataset's metadata.
    /// </summary>
    public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
    {
        var metaElements = previousCommand.Meta.Elements;
        AtlMetaElement BuildRenamed(IMetaElement element) =>
            new(newColumnName?.Token ?? element.Name, Column.DataType?.Type ?? element.DataType)
            {
                Header = Column.Header?.Token ?? (element as AtlMetaElement)?.Header
            };

        var name = Column.Name.Token;
        var element = metaElements[name];
        var renamed = BuildRenamed(element);
        var meta = previousCommand.Dataset.Meta.RenameElement(renamed, name);
        return new AtlCommandInfo(this, new AtlDatasetInfo(previousCommand.Dataset, meta), previousCommand);
    }

    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        var dataset = previousCommand;
        // The error count is compared before and after the existence check, so the method stops if
        // that check added an error. The lookup by name that follows assumes the column exists.
        var errorsBeforeVerification = script.Messages.ErrorCount;
        script.VerifyElementExists(Column, previousCommand.Meta);
        var existenceErrorsAddedAfterVerification = script.Messages.ErrorCount > errorsBeforeVerification;
        if (existenceErrorsAddedAfterVerification)
        {
            return;
        }

        var metaElements = dataset.Meta.Elements;
        var originalColumn = metaElements[Column.Name.Token];

        // A rename with no new name is allowed, for example one that only changes the type or
        // header, and in that case the name check is skipped.
        if(newColumnName != null)
        {
            script.VerifyNewColumnName(newColumnName, previousCommand);
        }
    }

    /// <summary>
    /// Produces "RENAME", then an indented COLUMN line, an optional TO line, the optional
    /// destination and a semicolon.
    /// </summary>
    protected override void OnGenerateCode(StringBuilder builder)
    {
        var command = this;

        builder.Append($"RENAME");
        builder.Append($"{"\n\t"}COLUMN [{command.Column.Name.Token}]");

        // Guarded on ExpressionText, not on the token, so an identifier with empty text emits no
        // TO clause.
        if (!string.IsNullOrEmpty(command.newColumnName?.ExpressionText))
        {
            builder.Append($"{"\n\t"}TO [{command.newColumnName?.Token}]");
        }

        AppendOptionalDestinationDataset(builder, DestinationDataset);

        builder.Append(";\n");
    }

    protected override void OnGenerateHeaderCode(StringBuilder builder)
    {
        builder.Append(
            $"{"Rename column"}{" "}{Column.Name.Token.SurroundWith(BracesEnum.Square)}");
    }

    /// <summary>
    /// Yields, for example, "Rename [A] to [B]." or "Rename [A]." when there is no new name.
    /// </summary>
    public override string ToString()
    {
        var builder = new StringBuilder();
        var command = this;

        builder.Append(Rename);
        builder.Append($"{" "}[{command.Column.Name.Token}]");

        if (!string.IsNullOrEmpty(command.newColumnName?.ExpressionText))
        {
            builder.Append($"{" "}{To}{" "}[{command.newColumnName?.Token}]");
        }

        builder.Append(".");

        return builder.ToString();
    }
}
