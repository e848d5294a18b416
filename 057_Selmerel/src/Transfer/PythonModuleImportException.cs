/*
 * Exception type that carries a message and the underlying inner exception.
 */
namespace Selmerel.Transfer;

public class PythonModuleImportException : Exception
{
    public PythonModuleImportException(string message, Exception inner) : base(message, inner)
    {
        
    }
}
