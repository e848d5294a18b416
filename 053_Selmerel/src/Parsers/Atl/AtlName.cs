using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public abstract class AtlName : AtlCommand
{
    public AeIdentifier Value { get; set; }

    public string Text => Value?.Token;

    /// <summary>
    /// Range and text are taken from the identifier; both are null while Value is unset.
    /// </summary>
    public override EditorTextRange TextRange => Value?.TextRange;
}
