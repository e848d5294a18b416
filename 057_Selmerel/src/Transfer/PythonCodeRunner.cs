using System;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using Python.Runtime;
using static Selmerel.Transfer.PythonCodeHelpers;

namespace Selmerel.Transfer;

/// <summary>
/// Represents a runner for executing Python code.
/// </summary>
/// <remarks>
/// This class is used to initialize the Python environment variables, execute Python code, and manage the Python
/// runtime.
/// </remarks>
public record PythonCodeRunner : IDisposable
{
    private readonly string _environmentId;
    private bool _disposed;
    private readonly PythonEnvironmentPool _pool;
    internal PythonCodeRunner(PythonNetEnvironmentOptions config, PythonEnvironmentPool pool)
    {
        _environmentId = config.Name;
        _pool = pool;
        _pool.Initialize();
        _pool.RegisterEnvironment(_environmentId, config.EnvPath.UncPath);
    }

    /// <summary>
    /// Executes the specified Python code asynchronously.
    /// </summary>
    /// <param name="code">The Python code to execute.</param>
    public async Task<object> RunAsync(string code)
    {
        var settings = PythonRunSettings.CreateAiAgentRunSettings(code);
        var result =  await RunAsync(settings);
        return result;
    }
        
    /// <summary>
    /// Asynchronously runs Python code with the specified settings.
    /// </summary>
    /// <param name="settings">The settings for running the Python code.</param>
    /// <param name="nodeName">The name of the node executing the code (used for error messages).</param>
    public async Task<object> RunAsync(PythonRunSettings settings, string nodeName = null)
    {
        ThrowIfDisposed();
        settings.Validate();

        try
        {
            string fullCode = settings.BuildFullCode();
            var result = await _pool.ExecuteCodeAsync
                (_environmentId, fullCode, settings.PyInstances.ToArray(), settings.CancellationToken, settings.EntryPoint, 
                    settings.PostProcessCode,settings.Instances.Values.ToArray());
            
            return result;
        }
        catch (Exception ex)
        {
            // Calculate the line offset to adjust error messages
            int lineOffset = CalculateLineOffset(settings);
           
            // Format error message with adjusted line numbers
            string adjustedErrorMessage = PythonCodeHelpers.FormatPythonErrorMessage(ex.Message, lineOffset);

            string message = string.IsNullOrEmpty(nodeName) 
                ? $"Error running Python code: {adjustedErrorMessage}"
                : $"Error running Python code in node '{nodeName}': {adjustedErrorMessage}";

            throw new TransferException(message, ex);
        }
    }
    
    /// <summary>
    /// Runs the Python code with the specified settings synchronously.
    /// </summary>
    /// <param name="settings">The settings for running the code.</param>
    public object Run(PythonRunSettings settings)
    {
        return RunAsync(settings).GetAwaiter().GetResult();
    }
    
    /// <summary>
    /// Runs the specified Python code with the provided settings sync.
    /// </summary>
    /// <param name="settings">The settings for running the Python code.</param>
    public void RunVoid(PythonRunSettings settings)
    {
        RunVoidAsync(settings).GetAwaiter().GetResult();
    }
    
    /// <summary>
    /// Runs the Python code asynchronously with the specified settings.
    /// <param name="settings">The settings for running the Python code.</param>
    /// </summary>
    public async Task RunVoidAsync(PythonRunSettings settings)
    {
        ThrowIfDisposed();
        settings.Validate();

        try
        {
            string fullCode = settings.BuildFullCode();
            
            await _pool.ExecuteCodeAsync
                (_environmentId, fullCode, settings.PyInstances.ToArray(), settings.CancellationToken, settings.EntryPoint, 
                    settings.PostProcessCode,settings.Instances.Values.ToArray());
        }
        catch (Exception ex)
        {
            int lineOffset = CalculateLineOffset(settings);
           
            string adjustedErrorMessage = PythonCodeHelpers.FormatPythonErrorMessage(ex.Message, lineOffset);
            throw new TransferException($"Error running Python code: {adjustedErrorMessage}", ex);
        }
    }

    private void ThrowIfDisposed()
    {
        if (_disposed)
            throw new ObjectDisposedException(nameof(PythonCodeRunner));
    }

    public void Dispose()
    {
        if (_disposed) return;
        
        _pool.Dispose();
        _disposed = true;
    }
}
