/*
 * A function definition provider that always returns an empty sequence; its protected constructor
 * leaves creation to derived classes.
 */
using Selmerel.Core;
using Selmerel.Core.AI.Tools;

namespace Selmerel.AI.Tools;

public class ClientContextFunctionDefinitionProvider: FunctionDefinitionProvider
{
    protected ClientContextFunctionDefinitionProvider(IServerComponentHost host) : base(host) { }

    public override IEnumerable<FunctionDefinition> GetFunctionDefinition()
    {
        return [];
    }
}
