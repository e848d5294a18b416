/*
 * Carries one unit of Python work from a caller to a pool worker, together with the
 * TaskCompletionSource the worker uses to report a result, failure or cancellation. The two
 * factory methods decide which fields are filled. Module items carry module and method names and
 * have no entry point, post-processor or cancellation token. Code-string items carry the code, an
 * optional entry point, a post-processor and a token.
 */
namespace Selmerel.Transfer;

internal class PythonWorkItem
{
    public enum ExecutionType
    {
        Module,    // module_name.method_name(args)
        CodeString // Execute arbitrary code
    }

    /// <summary>
    /// Private so that items are only built through the two factories, which pass null for the
    /// fields that do not apply to their execution type.
    /// </summary>
    private PythonWorkItem(PooledEnvironment environment, ExecutionType type, string moduleName, string methodName,
        string codeString, string entryPoint, object[] args, string[] pyArgs,
        Func<object, object> postProcessCode, CancellationToken? cancellationToken, TaskCompletionSource<object> completionSource)
    {
        Environment = environment;
        Type = type;
        ModuleName = moduleName;
        MethodName = methodName;
        CodeString = codeString;
        EntryPoint = entryPoint;
        Args = args;
        PyArgs = pyArgs;
        PostProcessCode = postProcessCode;
        CancellationToken = cancellationToken;
        CompletionSource = completionSource;
    }

    public PooledEnvironment Environment { get; }
    public ExecutionType Type { get; }
    public string ModuleName { get; }
    public string MethodName { get; }
    public string CodeString { get; }
    public string EntryPoint { get; }
    public Func<object, object> PostProcessCode { get; }
    public object[] Args { get; }
    public string[] PyArgs { get; }

    /// <summary>
    /// Set by the worker inside the GIL before the code runs, so an interrupt can target the Python
    /// thread running this item; until then it is zero.
    /// </summary>
    public ulong ThreadId { get; internal set; }
    
    public CancellationToken? CancellationToken { get; }
    public TaskCompletionSource<object> CompletionSource { get; }

    public static PythonWorkItem CreateForModule(PooledEnvironment environment, string moduleName,
        string methodName, object[] args, string[] pyArgs, TaskCompletionSource<object> completionSource)
    {
        return new PythonWorkItem(environment, ExecutionType.Module, moduleName, methodName, null, null, args, pyArgs,
            null, null, completionSource);
    }
    
    public static PythonWorkItem CreateForCodeString(PooledEnvironment environment, string codeString,
        string entryPoint, object[] args, string[] pyArgs, Func<object, object> postProcessCode, CancellationToken? cancellationToken, TaskCompletionSource<object> completionSource)
    {
        return new PythonWorkItem(environment, ExecutionType.CodeString, null, null, codeString, entryPoint, args, pyArgs, postProcessCode, cancellationToken, completionSource);
    }
}
