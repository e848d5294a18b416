/*
 * Runs Python work on a fixed number of background worker tasks that all read one unbounded
 * channel. A caller enqueues a work item that carries its own TaskCompletionSource, then awaits
 * that source. A worker dequeues the item and waits for the shared environment setup if it is
 * still running. It then runs either a named module method or a code string under the GIL, and
 * completes the source with the result or the exception. Code strings are first checked by an
 * embedded script that raises on listed imports, calls and names, and their token is polled every
 * half second so they can be interrupted. Dispose cancels the shared token and waits up to 30
 * seconds for the workers to stop.
 */
using System.Threading.Channels;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using Microsoft.Extensions.Logging;
using Python.Runtime;

namespace Selmerel.Transfer;

/// <summary>
/// Represents a pool of threads for executing Python code.
/// </summary>
public class PythonWorkerPool : IDisposable
{
    /// <summary>
    /// Unbounded, so writes never wait for space; many callers write to it and many workers read
    /// from it.
    /// </summary>
    private readonly Channel<PythonWorkItem> _workQueue;
    private readonly List<Task> _workers;
    /// <summary>
    /// One token is shared by all workers; cancelling it in Dispose ends both pending reads and the
    /// loop checks.
    /// </summary>
    private readonly CancellationTokenSource _cts;
    private readonly ILogger<PythonWorkerPool> _logger;

    /// <summary>
    /// Python source that is executed into each code-string scope before the user code. It defines
    /// check_secure_code, which parses the code with ast and raises with a list of every import,
    /// bare-name call or name that matches the sets.
    /// </summary>
    private string MaliciousModuleChecker = """
    import ast

    # Set of modules and functions you want to ban
    DISALLOWED_MODULES = {
        "os", "sys", "subprocess", "ctypes", "inspect", "importlib", "builtins"
    }
    DISALLOWED_FUNCTIONS = {
        "eval", "exec", "compile", "globals", "locals", "__import__", "open", "input"
    }
    DISALLOWED_NAMES = {
        "__import__", "__builtins__", "__loader__", "__spec__", "__package__", "__file__"
    }

    class SecurityScanner(ast.NodeVisitor):
        def __init__(self):
            self.violations = []

        def visit_Import(self, node):
            for alias in node.names:
                module_name = alias.name.split('.')[0]
                if module_name in DISALLOWED_MODULES:
                    self.violations.append(f"Import of disallowed module: {alias.name}")
            self.generic_visit(node)

        def visit_ImportFrom(self, node):
            if node.module:
                module_name = node.module.split('.')[0]
                if module_name in DISALLOWED_MODULES:
                    self.violations.append(f"Import from disallowed module: {node.module}")
            self.generic_visit(node)

        def visit_Call(self, node):
            # Detect disallowed function calls like eval(), exec(), __import__()
            if isinstance(node.func, ast.Name):
                if node.func.id in DISALLOWED_FUNCTIONS:
                    self.violations.append(f"Call to disallowed function: {node.func.id}")
            elif isinstance(node.func, ast.Attribute):
                attr = node.func.attr
                # Allow method calls on any module (like re.compile(), json.loads(), etc.)
                # Only block direct calls to dangerous functions, not module methods
                # Module method calls are always allowed since we control module imports
                pass
            self.generic_visit(node)

        def visit_Name(self, node):
            if node.id in DISALLOWED_NAMES:
                self.violations.append(f"Use of disallowed name: {node.id}")
            self.generic_visit(node)


    def check_secure_code(code: str):
        try:
            tree = ast.parse(code)
        except SyntaxError as e:
            raise Exception(f"Syntax Error: {e}")

        scanner = SecurityScanner()
        scanner.visit(tree)

        if scanner.violations:
            raise Exception("Security Violation(s):\n" + "\n".join(scanner.violations))
    """;
    
    /// <summary>
    /// A workerCount of zero or less starts no workers, so nothing reads the queue.
    /// </summary>
    public PythonWorkerPool(int workerCount, ILogger<PythonWorkerPool> logger = null)
    {
        _workQueue = Channel.CreateUnbounded<PythonWorkItem>(new UnboundedChannelOptions
        {
            SingleReader = false, // multiple workers
            SingleWriter = false  // multiple callers
        });

        _workers = new List<Task>();
        _cts = new CancellationTokenSource();
        // Falls back to a logger that discards output, so no logging call needs a null check.
        _logger = logger ?? Microsoft.Extensions.Logging.Abstractions.NullLogger<PythonWorkerPool>.Instance;

        InitializeWorkers(workerCount);
    }
    
    private void InitializeWorkers(int workerCount)
    {
        for (int i = 0; i < workerCount; i++)
        {
            // Copies the loop variable into a local so that each worker lambda captures its own id
            // instead of the shared counter.
            int workerId = i;
            _workers.Add(Task.Run(async () => await WorkerLoop(workerId, _cts.Token).ConfigureAwait(false)));
        }
    }
    
    private async Task WorkerLoop(int workerId, CancellationToken ct)
    {
        while (!ct.IsCancellationRequested)
        {
            try
            {
                // Waits until an item arrives; cancelling ct surfaces here as
                // OperationCanceledException.
                var workItem = await _workQueue.Reader.ReadAsync(ct).ConfigureAwait(false);

                // Checked for each dequeued item before any Python work; the throw lands in the
                // outer catch, which logs it and keeps the worker running.
                if (string.IsNullOrWhiteSpace(Runtime.PythonDLL))
                {
                    throw new TransferException("Python not found on the system. Please check your path environment variable. Restart is required.");
                }
                
                // Waits only when a setup completion source and its task both exist and the task
                // is not yet complete; with a null source or task the comparison to false is false
                // and the wait is skipped.
                if (JaldaLinContext.PythonEnvironmentManager.CompletionSource?.Task?.IsCompleted == false)
                {
                    _logger.LogInformation("Waiting for the environment to be setup");
                    await  JaldaLinContext.PythonEnvironmentManager.CompletionSource.Task.ConfigureAwait(false);
                    _logger.LogInformation("Environment setup is completed!");
                }
               
                
                object result = null;
                try
                {
                    // Module calls run directly on the worker; code strings go through a wrapper
                    // that polls for cancellation while they run.
                    result = workItem.Type switch
                    {
                        PythonWorkItem.ExecutionType.Module =>
                            ExecuteModule(workItem),
                        PythonWorkItem.ExecutionType.CodeString =>
                            await HandleCodeStringExecutionAsync(workItem).ConfigureAwait(false),
                        _ => throw new ArgumentException("Unknown execution type")
                    };

                    // TrySet is used because the cancellation path may already have completed this
                    // source.
                    workItem.CompletionSource.TrySetResult(result);
                }
                catch (Exception ex)
                {
                    // A failure in one item is logged and passed to its caller; the worker carries
                    // on with the next item.
                    _logger.LogError(ex, "Worker {WorkerId} failed processing in environment {EnvId}",
                        workerId, workItem.Environment.EnvironmentId);
                    workItem.CompletionSource.TrySetException(ex);
                }
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                // Only cancellation of the pool's own token ends the loop; other exceptions are
                // logged by the next handler and the loop goes on.
                break;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Worker {WorkerId} encountered an error", workerId);
            }
        }
    }
    
    private object ExecuteModule(PythonWorkItem workItem)
    {
        // The GIL must be held for any access to Python objects; the using block releases it even
        // when the call throws.
        using (Py.GIL())
        {
            var module = workItem.Environment.GetModule(workItem.ModuleName);
            
            // The method is looked up by name at call time, so a missing attribute throws and
            // fails only this item.
            dynamic method = module.GetAttr(workItem.MethodName);
            
            return method.Invoke(workItem.Args);
        }
    }

    private async Task<object> HandleCodeStringExecutionAsync(PythonWorkItem workItem)
    {
        // Runs on a separate thread so this worker can keep polling the token while the Python
        // code holds the GIL.
        var task = Task.Run(() => ExecuteCodeStringAsync(workItem));

        while (!task.IsCompleted)
        {
            // Cancellation is noticed within about 500 ms; polling continues until the interrupted
            // task has actually finished.
            await Task.Delay(500).ConfigureAwait(false);
            if (workItem.CancellationToken is { } cancellationToken && cancellationToken.IsCancellationRequested)
            {
                using (Py.GIL())
                {
                    // Interrupts the Python thread recorded in ThreadId and marks the caller's
                    // task canceled; the later TrySet calls in the worker loop then have no
                    // effect.
                    PythonEngine.Interrupt(workItem.ThreadId);
                    workItem.CompletionSource.TrySetCanceled(cancellationToken);    
                }
                
            }
        }
        
        var result = await task.ConfigureAwait(false);
        return result;
    }

    private async Task<object> ExecuteCodeStringAsync(PythonWorkItem workItem)
    {
        using (Py.GIL())
        {
            // When an AiAgentContext argument has a parent session scope, the code runs in that
            // scope so its state carries over between runs; otherwise a new scope is created here.
            var foundContext = workItem.Args.FirstOrDefault(arg => arg is AiAgentContext) as AiAgentContext;
            var scope = foundContext?._ParentSession?.Scope;
            
            // Recorded inside the GIL on the thread that will run the code; this is the id the
            // interrupt in HandleCodeStringExecutionAsync targets.
            workItem.ThreadId = PythonEngine.GetPythonThreadID();
            
            var isAiAgentSession = scope != null; 
            scope ??= Py.CreateScope();
            object result = null;
            // The checker has to be defined in the scope before check_secure_code is called; a
            // violation or syntax error raises here, before the user code runs.
            scope.Exec(MaliciousModuleChecker);

            scope.InvokeMethod("check_secure_code", workItem.CodeString.ToPython());
            
            scope.Exec(workItem.CodeString);

            // Without an entry point the code is only executed and null is returned.
            if (!string.IsNullOrEmpty(workItem.EntryPoint))
            {
                // Argument order is the C# args converted to Python first, then the scope
                // variables named in PyArgs; those are looked up after the code has run, so the
                // code can define them.
                var pyArgs = workItem.Args
                    .Select(item => item.ToPython())
                    .ToList();

                foreach (var pyArgName in workItem.PyArgs)
                {
                    var pyArg = scope.Get(pyArgName);
                    pyArgs.Add(pyArg);
                }

                // Runs after the user code because it reads data_context and calls
                // _session_injector from the scope.
                InjectSession(scope, workItem.Args);
                
                result = pyArgs.Count !=0
                        ? scope.InvokeMethod(workItem.EntryPoint, pyArgs.ToArray())
                        : scope.InvokeMethod(workItem.EntryPoint);

                if (workItem.PostProcessCode != null)
                {
                    result = workItem.PostProcessCode.Invoke(result);
                }
            }

            // Session scopes are kept for later runs; only a scope created in this method is
            // disposed here.
            if (!isAiAgentSession)
            {
                scope.Dispose();   
            }

            return result;
        }
    }

    private static void InjectSession(PyModule scope, object[] args)
    {
        AiAgentContext session = null;
        // TryGet leaves dataContextPyObject null when the scope has no data_context, and the
        // method then returns without injecting.
        scope.TryGet("data_context", out var dataContextPyObject);

        foreach (var arg in args)
        {
            // If several AiAgentContext arguments are passed, the last one is used.
            if (arg is AiAgentContext sessionContext)
            {
                session = sessionContext;
            }
        }
        
        if (session == null || dataContextPyObject == null) return;
        
        var sessionInjectorArgs = new List<PyObject>
        {
            session.ToPython(),
            dataContextPyObject
        };

        scope.InvokeMethod("_session_injector", sessionInjectorArgs.ToArray());
    }
   
    public async Task<object> EnqueueWork(PooledEnvironment environment, string moduleName,
        string methodName, string[] pyArgs, params object[] args)
    {
        // Each call gets its own completion source; the caller waits on that source, not on any
        // worker.
        var tcs = new TaskCompletionSource<object>();
        var workItem = PythonWorkItem.CreateForModule(environment, moduleName, methodName, args, pyArgs, tcs);

        // With an unbounded channel this write finishes without waiting for space.
        await _workQueue.Writer.WriteAsync(workItem).ConfigureAwait(false);
        return await tcs.Task.ConfigureAwait(false);
    }
    
    public async Task<object> EnqueueCodeExecution(PooledEnvironment environment, string codeString,
        string[] pyArgs, CancellationToken? cancellationToken, string entryPoint = null,
        Func<object, object> postProcessCode = null, params object[] args)
    {
        var tcs = new TaskCompletionSource<object>();
        var workItem = PythonWorkItem.CreateForCodeString(environment, codeString, entryPoint, args, pyArgs, postProcessCode, cancellationToken, tcs);

        await _workQueue.Writer.WriteAsync(workItem).ConfigureAwait(false);
        
        
        return await tcs.Task.ConfigureAwait(false);
    }
    
    public void Dispose()
    {
        // Cancelling stops pending reads and makes each loop exit at its next check; an item that
        // is already running is not stopped by this.
        _cts.Cancel();
        
        try
        {
            // Wait returns after 30 seconds even if some workers are still running; the exceptions
            // it can throw are only logged.
            Task.WhenAll(_workers).Wait(TimeSpan.FromSeconds(30));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error during worker pool shutdown");
        }

        // Disposed after the wait has returned or timed out.
        _cts.Dispose();
    }
}
