using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core.AI.Tools;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Represents a function processor which can schedule a task and wait asynchronously
/// on its completion to return a value.
/// </summary>
internal interface ISupportsFunctionProcessing
{
    /// <summary>
    /// Adds a function which needs to be executed. Typically scheduled as a task.
    /// </summary>
    void AddProcessor(FunctionDefinition function, string nodeName, AiAgentSessionBase session);

    /// <summary>
    /// Wait until all the scheduled tasks execute
    /// </summary>
    /// <returns></returns>
    Task WaitForAll();

    /// <summary>
    /// Retrieve the results of all the executed functions
    /// </summary>
    /// <returns>An enumerable of <see cref="FunctionCallResult"/></returns>
    IEnumerable<FunctionCallResult> GetReturnValues();
}
