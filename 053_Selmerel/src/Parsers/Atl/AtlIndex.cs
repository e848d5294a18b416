using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public class AtlIndex : AtlCommand
{
    public AeConstant Index { get; set; }
    
    /// <summary>
    /// Null when Index is null, so callers must handle a missing range.
    /// </summary>
    public override EditorTextRange TextRange => Index?.TextRange;

    public AtlIndex(AeConstant index)
    {
        Index = index;
    }

    public override void Accept(AtlVisitor visitor)
    {
        // Double dispatch: visitors receive the concrete index node.
        visitor.Index(this);
    }
}
