/*
 * Abstract command holding an identifier; setting Value also sets TextRange to the identifier's
 * range, or null when Value is null.
 */
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public abstract class AtlName : AtlCommand
{
    private AeIdentifier _value;

    public AeIdentifier Value
    {
        get => _value;
        set
        {
            _value = value;
            TextRange = value?.TextRange;
        }
    }

    /// <summary>
    /// Null when Value is null.
    /// </summary>
    public string Text => Value?.Token;
}
