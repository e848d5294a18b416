/*
 * Interpreter context with a function invoker, where Declare registers a named object, either from
 * a data value or from metadata, optionally as the default.
 */
namespace Selmerel.Core;

public interface IRuntimeInterpreter
{
    string ContextString { get; }
    NetContext Context { get; }
    IFunctionInvoker Invoker { get; }
    void Declare(string objectName, IDataObject val, bool isDefault);
    void Declare(string objectName, IMetaObject meta, bool isDefault);
}
