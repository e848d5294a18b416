/*
 * Declares the interface for producers of FunctionDefinition sequences and an abstract base that
 * keeps the server component host for its subclasses.
 */
using Selmerel.Core;
using Selmerel.Core.AI.Tools;

namespace Selmerel.AI.Tools;

public interface IFunctionDefinitionProvider
{
    IEnumerable<FunctionDefinition> GetFunctionDefinition();
}

public abstract class FunctionDefinitionProvider : IFunctionDefinitionProvider
{
    protected readonly IServerComponentHost Host;
    public abstract IEnumerable<FunctionDefinition> GetFunctionDefinition();

    public FunctionDefinitionProvider(IServerComponentHost host)
    {
        Host = host;
    }

    /// <summary>
    /// Evaluates to the literal text "Execute".
    /// </summary>
    protected string Execute => nameof(Execute);
}
