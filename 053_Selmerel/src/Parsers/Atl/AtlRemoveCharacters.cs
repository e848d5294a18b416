/*
 * A cleansing command that removes chosen classes of characters from column values. Each boolean
 * flag selects one class: whitespace kinds, letters, digits, punctuation, or an explicit character
 * list. Verification adds a single rule on top of the inherited checks, which is that a non-blank
 * list is required when the explicit-list flag is set. Script generation and the human-readable
 * summary both walk the flags in the same fixed order, and both produce nothing when no flag is
 * set.
 */
using System.Globalization;
using System.Text;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Localization;
using RestSharp.Extensions;

namespace Selmerel.Parsers.Atl;

public class AtlRemoveCharacters : AtlCleanseData
{
    public override string CommandName => Localizable.Commands.AtlRemove.MenuItemText;
    /// <summary>
    /// The flags are independent. Any combination may be set, and each one adds one clause.
    /// </summary>
    public bool RemoveTabsAndLineBreaks { get; set; }
    public bool RemoveDuplicateWhitespaces { get; set; }
    public bool RemoveAllWhitespaces { get; set; }
    public bool RemoveLeadingAndTrailingWhitespaces { get; set; }
    public bool RemoveLetters { get; set; }
    public bool RemoveDigits { get; set; }
    public bool RemovePunctuationCharacters { get; set; }
    public bool RemoveSpecifiedCharacters { get; set; }
    /// <summary>
    /// Only read when RemoveSpecifiedCharacters is true.
    /// </summary>
    public AeConstant CharactersToRemove { get; set; }
    public override void Accept(AtlVisitor visitor)
    {
        visitor.RemoveCharacters(this);
        base.Accept(visitor);
    }

    /// <summary>
    /// The inherited checks always run. The extra rule only applies to the explicit-list option.
    /// </summary>
    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        base.OnVerify(script, previousCommand);
        if (this.RemoveSpecifiedCharacters is false)
        {
            return;
        }

        // A null constant, a null value and a whitespace-only value all fail this check, so a list
        // made only of spaces is rejected.
        if (string.IsNullOrWhiteSpace(CharactersToRemove?.Value?.ToString()))
        {
            // The error is placed on the constant when there is one, and otherwise on the whole
            // command.
            script.AddError(CharactersToRemove?.TextRange ?? TextRange, "When REMOVE SPECIFIED CHARACTERS is selected, you must provide a list of characters.");
        }
    }

    protected override void OnGenerateHeaderCode(StringBuilder builder)
    {
        builder.Append($"{"REMOVE".ToTitleCase()}{"CHARACTERS".ToLower().SurroundWith(" ")}");
    }

    /// <summary>
    /// Produces a REMOVE statement: the clause list on an indented line, an optional FOR line of
    /// bracketed columns, the optional destination, and a closing semicolon.
    /// </summary>
    protected override void OnGenerateCode(StringBuilder builder)
    {
        var removals = new List<string>();

        if (RemoveAllWhitespaces)
        {
            removals.Add("ALL WHITESPACES");
        }

        if (RemoveLeadingAndTrailingWhitespaces)
        {
            removals.Add("LEADING AND TRAILING WHITESPACES");
        }

        if (RemoveTabsAndLineBreaks)
        {
            removals.Add("TABS AND LINE BREAKS");
        }

        if (RemoveDuplicateWhitespaces)
        {
            removals.Add("DUPLICATE WHITESPACES");
        }

        if (RemoveLetters)
        {
            removals.Add("LETTERS");
        }

        if (RemoveDigits)
        {
            removals.Add("DIGITS");
        }

        if (RemovePunctuationCharacters)
        {
            removals.Add("PUNCTUATIONS");
        }

        // A null constant still emits a CHARACTERS clause, with an empty quoted literal.
        if (RemoveSpecifiedCharacters)
        {
            var characters = CharactersToRemove is null ? $"\"{string.Empty}\"" : CharactersToRemove.GetLiteralStringWithQuotes();
            removals.Add($"CHARACTERS {characters}");
        }

        // With no flags set, nothing at all is written, so the command adds nothing to the script.
        if (removals.Count <= 0)
        {
            return;
        }

        builder.Append($"REMOVE");
        builder.Append($"{"\n\t"}{string.Join(", ", removals)}");

        if (Columns?.Nodes?.Count > 0)
        {
            builder.Append($"{"\n\t"}FOR {string.Join(", ", Columns.Nodes.Select(item => $"[{item.Name.Token}]"))}");
        }

        AppendOptionalDestinationDataset(builder, DestinationDataset);

        builder.Append(";\n");
    }

    /// <summary>
    /// Builds the display summary. It uses lower-case clause text, the singular "punctuation", and
    /// the characters without quotes inside round braces.
    /// </summary>
    public override string ToString()
    {
        var builder = new StringBuilder();
        var values = new List<string>();

        void AddToValues(string item)
        {
            values.Add(item.ToLower());
        }

        if (RemoveAllWhitespaces)
        {
            AddToValues("ALL WHITESPACES");
        }

        if (RemoveLeadingAndTrailingWhitespaces)
        {
            AddToValues("LEADING AND TRAILING WHITESPACES");
        }

        if (RemoveTabsAndLineBreaks)
        {
            AddToValues("TABS AND LINE BREAKS");
        }

        if (RemoveDuplicateWhitespaces)
        {
            AddToValues("DUPLICATE WHITESPACES");
        }

        if (RemoveLetters)
        {
            AddToValues("LETTERS");
        }

        if (RemoveDigits)
        {
            AddToValues("DIGITS");
        }

        if (RemovePunctuationCharacters)
        {
            AddToValues("PUNCTUATION");
        }

        // Added directly instead of through AddToValues, so this clause is not lower-cased.
        if (RemoveSpecifiedCharacters)
        {
            var characters = CharactersToRemove != null
                ? CharactersToRemove.GetLiteralStringWithoutQuotes().SurroundWith(BracesEnum.Round)
                : string.Empty;

            var charactersLiteral = "CHARACTERS".ToCamelCase(CultureInfo.CurrentCulture);
            values.Add($"{charactersLiteral} {characters}");
        }

        if (values.Count <= 0)
        {
            return string.Empty;
        }

        var removeLiteral = "REMOVE".ToTitleCase();

        builder.Append($"{removeLiteral}{" "}");
        builder.Append($"{string.Join(", ", values)}");
        AppendColumnNames(builder);
        return builder.ToString();
    }
}
