/*
 * Variable names for ATL, split into source and destination kinds that each dispatch to their own
 * visitor method.
 */
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;

namespace Selmerel.RulesEngine.Parser_Files.Atl.AtlVariable;

public abstract class AtlVariableName : AtlName
{
    protected AtlVariableName()
    {
    }

    protected AtlVariableName(AeIdentifier name)
    {
        // Stores the given identifier as the name's Value.
        Value = name;
    }
}

public class AtlSourceVariableName : AtlVariableName
{
    public override void Accept(AtlVisitor visitor)
    {
        visitor.SourceVariableName(this);
    }
}

public class AtlDestinationVariableName : AtlVariableName
{
    public override void Accept(AtlVisitor visitor)
    {
        visitor.DestinationVariableName(this);
    }
}
