/*
 * Models a command that keeps only the rows for which an expression evaluates to Boolean true.
 * Verification requires the expression's type to be Boolean. Code generation writes a FILTER ON
 * statement with an optional destination. ToString builds a sentence from localized words.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

using System.Text;


namespace Selmerel.Parsers.Atl;

/// <summary>
/// Represents Filter command
/// </summary>
public class AtlFilter : AtlCommand, ISupportsDestinationDataset
{
    /// <summary>
    /// Gets command name.
    /// </summary>
    public override string CommandName => Localizable.Commands.AtlFilterDataset.MenuItemText;
    
    // Filter string
    public AtlExpression FilterExpression { get; set; }
    
    /// <summary>
    /// Gets or sets dataset that will be created if this command succeeds.
    /// </summary>
    public AeIdentifier DestinationDataset { get; set; }
    
    public override void Accept(AtlVisitor visitor)
    {
        // FilterExpression is dereferenced without a null check here and in code generation, so it
        // must be set first.
        FilterExpression.Accept(visitor);
        visitor.Filter(this);
    }

    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        // Reports an error unless the expression's type, resolved against the previous command,
        // matches Boolean.
        script.VerifyExprTypeCompareToGivenDataType(this, DataType.Boolean, FilterExpression, previousCommand);
    }

    protected override void OnGenerateCode(StringBuilder builder)
    {
        builder.Append($"FILTER");
        builder.Append($"\n\tON {FilterExpression.RawExpressionText}");
        AppendOptionalDestinationDataset(builder, DestinationDataset, false);
        builder.Append(";\n");
    }

    protected override void OnGenerateHeaderCode(StringBuilder builder)
    {
        builder.Append($"{"FILTER".ToTitleCase()} {"data".ToLower()}");
    }
    
    public override string ToString()
    {
        StringBuilder atlFilterBuilder = new StringBuilder();
        string keyWordFilter = "FILTER".ToTitleCase();
        atlFilterBuilder.Append($"{keyWordFilter} {Localizable.Strings.data.ToLower()} {"using".ToLower()} {Localizable.Strings.Expression.ToLower()} ");
        // The raw expression text is quoted so that it stands apart from the localized words
        // around it.
        atlFilterBuilder.Append(FilterExpression.RawExpressionText.SurroundWith("\""));
        atlFilterBuilder.Append(".");

        return atlFilterBuilder.ToString();
    }
}
