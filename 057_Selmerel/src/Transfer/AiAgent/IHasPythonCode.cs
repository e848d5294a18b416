using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Specifies the contract for an object which contains
/// Python code.
/// </summary>
public interface IHasPythonCode : INamed
{
    /// <summary>
    /// The python source code defining an implementation
    /// of the C# interface.
    /// </summary>
    string PythonCode { get; set; }
    
    /// <summary>
    /// Python code return type.
    /// </summary>
    DataType PythonCodeReturnType { get; }
    
    /// <summary>
    /// The name of the method to call in the python code.
    /// </summary>
    string PythonMethodName { get; }
    
    /// <summary>
    /// The C# method signature interface for the
    /// method defined in the python code.
    /// </summary>
    string PythonMethodSignature { get; }
    
    /// <summary>
    /// The name of variable to emit as the filter value.
    /// </summary>
    string ReturnVariable { get; set; }
    
    /// <summary>
    /// Represents the list of arguments to the function.
    /// </summary>
    string[] Arguments { get; }
}
