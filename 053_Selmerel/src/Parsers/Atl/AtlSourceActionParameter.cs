/*
 * Pairs a parameter name with its value expression for a source read; its text range runs from the
 * name to the value.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using LangTextRange = Selmerel.RulesEngine.EditorTextRange;

namespace Selmerel.Parsers.Atl;

public class AtlSourceActionParameter : AtlBase
{
    public AtlSourceActionParameter(AeIdentifier name, AtlExpression value) 
    {
        Name = name;
        Value = value;
        TextRange = LangTextRange.CreateRange(Name.TextRange, Value.TextRange);
    }

    public AtlExpression Value { get; }
    
    public AeIdentifier Name { get; }

    public string ValueText
    {
        get
        {
            var text = Value?.GetExpressionText();
            // Interpolated text drops its first two characters and its last one, so abcdefg gives
            // cdef; other text is wrapped in braces.
            return Value?.Expression is AeInterpolated
                ? text?[2..^1]
                : text.WrapInBraces();            
        }
    }

    public object ComputedValue => Value.ComputedValue;

    public override void Accept(AtlVisitor visitor)
    {
        // The visitor sees the parameter before its value.
        visitor.Parameter(this);
        Value.Accept(visitor);
    }
}
