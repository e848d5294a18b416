using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public class AtlIndex : AtlCommand
{
    private AeConstant _index;

    /// <summary>
    /// Setting the index also sets TextRange to its range; the range is null when Index is null,
    /// so callers must handle a missing range.
    /// </summary>
    public AeConstant Index
    {
        get => _index;
        set
        {
            _index = value;
            TextRange = value?.TextRange;
        }
    }

    public AtlIndex(AeConstant index)
    {
        Index = index;
    }

    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        script.VerifyIndex(Index, previousCommand.Meta.Elements.Count);
    }

    public override void Accept(AtlVisitor visitor)
    {
        // Double dispatch: visitors receive the concrete index node.
        visitor.Index(this);
    }
}
