/*
 * Wraps a reflected tool method with two flags. When converted, it writes those flags over the
 * ones in the FunctionDefinition built from the method.
 */
using System.Reflection;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer;

public class McpMethodInfo
{
    public MethodInfo Method { get; set; }

    public bool IsClientFunction { get; set; }
    public bool IsForInternalUseOnly { get; set; }

    public FunctionDefinition ToFunctionDefinition()
    {
        var functionDefinition = Method.ToFunctionDefinition();
        functionDefinition.IsClientFunction = IsClientFunction;
        functionDefinition.IsForInternalUseOnly = IsForInternalUseOnly;

        return functionDefinition;
    }
}
