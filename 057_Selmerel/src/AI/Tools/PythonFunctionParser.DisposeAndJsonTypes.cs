using System;

namespace Selmerel.AI.Tools;

public partial class PythonFunctionParser : IDisposable
{
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposedValue)
        {
            // The engine is shut down only on explicit Dispose; the finalizer path never touches
            // Python, and only when Initialize has run.
            if (disposing && _initialized)
            {
                // Dispose managed state
                Python.Runtime.PythonEngine.Shutdown();
                _initialized = false;
            }
            // Set even when nothing was initialized, so repeated Dispose calls do nothing.
            _disposedValue = true;
        }
    }

    ~PythonFunctionParser()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: false);
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Unknown, Any and Union types all fall back to "string", so the result is always a valid JSON
    /// schema type.
    /// </summary>
    public static string MapPythonTypeToJsonSchemaType(string pythonType)
    {
        return pythonType.Trim() switch
        {
            "str" => "string",
            "int" => "integer",
            "float" => "number",
            "bool" => "boolean",
            "list" => "array",
            "List" => "array",
            "dict" => "object",
            "Dict" => "object",
            "None" => "null",
            "Any" => "string", // Fallback to "string" for Any
            _ when pythonType.StartsWith("List[") || pythonType.StartsWith("list[") => "array",
            _ when pythonType.StartsWith("Dict[") || pythonType.StartsWith("dict[") => "object",
            _ when pythonType.StartsWith("Optional[") => MapPythonTypeToJsonSchemaType(pythonType.Substring(9, pythonType.Length - 10)),
            _ when pythonType.StartsWith("Union[") => "string", // Simplify Union to string as fallback
            _ => "string" // Default fallback for unknown types
        };
    }
}
