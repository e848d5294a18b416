/*
 * Holds a shared action's name; Accept does nothing, so visitors never descend into it.
 */
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public class AtlSharedLookUp : AtlBase
{
    public AtlSharedLookUp(AeIdentifier sharedActionName)
    {
        Name = sharedActionName;
    }

    public AeIdentifier Name { get; set; }

    public override void Accept(AtlVisitor visitor)
    {

    }
}
