/*
 * Represents an ATL variable declaration command with its name, direction, optional data type and
 * constant value.
 */
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Parser_Files.Atl.AtlParser;

namespace Selmerel.RulesEngine.Parser_Files.Atl.AtlVariable;

public class AtlVariable : AtlCommand
{
    public AtlVariableName Name { get; init; }
    public AtlVariableDirection Direction { get; init; }
    public AtlDataType DataType { get; set; }
    public AeConstant Value { get; set; }

    public AtlVariable()
    {
        Name = new AtlDestinationVariableName();
        Direction = AtlVariableDirection.Input;
    }

    public AtlVariable(AtlVariableName name, AtlVariableDirection direction)
    {
        Name = name;
        Direction = direction;
    }

    public override void Accept(AtlVisitor visitor)
    {
        // Name and data type are visited before the visitor receives the variable itself; Value is
        // not visited.
        Name.Accept(visitor);
        DataType?.Accept(visitor);
        visitor.SetVariable(this);
    }
}
