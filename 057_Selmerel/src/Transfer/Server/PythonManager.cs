/*
 * Starts Python scripts as PyProcess instances and tracks them in two concurrent dictionaries
 * keyed by process id, one for running and one for completed processes. StartProcess builds the
 * process, registers it as running and hands the launch to AsyncHelpers.Start under the master
 * cancellation token. Exit or TerminateProcess moves the process to the completed set.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;

namespace Selmerel.Transfer.Server;

internal class PythonManager : PythonManagerBase, IPythonComponent
{
    public PythonManager(IServerComponentHost host, ErrorInfo errorInfo = null!) : base(host, errorInfo)
    {
        CompletedProcesses = new ConcurrentDictionary<long, IPyProcess>();
        RunningProcesses = new ConcurrentDictionary<long, IPyProcess>();
    }
    protected ConcurrentDictionary<long, IPyProcess> CompletedProcesses { get; }
    protected ConcurrentDictionary<long, IPyProcess> RunningProcesses { get; }
    protected override ServerComponentTypes ComponentType => ServerComponentTypes.PythonManager;
    public int RunningCount => RunningProcesses.Count;
    
    /// <summary>
    /// The launch is scheduled rather than run here, so Success does not report whether the script
    /// started.
    /// </summary>
    public Response<long> StartProcess(IMLProcessInfo processInfo)
    {
        IPyProcess process = null;
        try
        {
            process = CreateProcess(processInfo);
            RunningProcesses.TryAdd(process.Id, process);
            AsyncHelpers.Start(() => StartProcess(process), JaldaLinContext.MasterCancellationToken.Token);
        }
        catch (Exception)
        {
            throw;
        }

        return new Response<long>
        {
            Result = process.Id,
            ResponseType = CommandResponseType.Success
        };
    }
    
    /// <summary>
    /// TryRemove lets only one caller claim an id; the claimed process is stopped and moved to
    /// completed under its lock. An id not running, including one already terminated, gets the
    /// not-running error with the default ResponseType.
    /// </summary>
    public Response<long> TerminateProcess(long processId)
    {
        var response = new Response<long>();
        if (RunningProcesses.TryRemove(processId, out var process))
        {
            lock (process)
            {
                StopProcess(process);
                CompletedProcesses.TryAdd(process.Id, process);
                response.ResponseType = CommandResponseType.Success;
                response.Result = processId;
            }
        }
        else
        {
            response.ErrorInfo = new ErrorInfo
            {
                Message = string.Format(Localization.Localizable.Messages.ProcessP0IsNotCurrentlyRunning.Text, processId)
            };
        }

        return response;
    }

    protected override void OnInitialize()
    {
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    /// <summary>
    /// Handlers are attached before Start so an early exit is not missed.
    /// </summary>
    protected void StartProcess(IPyProcess process)
    {
        process.OutputDataReceived += Process_OutputDataReceived;
        process.ErrorDataReceived += Process_ErrorDataReceived;
        process.Exited += Process_Exited;
        process.Start();
    }

    /// <summary>
    /// A null ScriptName throws TransferException; the method type's enum description becomes the
    /// single script argument.
    /// </summary>
    private IPyProcess CreateProcess(IMLProcessInfo processInfo)
    {
        
        if (processInfo.ScriptName == null)
        {
           throw new TransferException("Script name cannot be null.");
        }
       
        return new PyProcess(ExecutablePath, processInfo.ScriptName, EnumProcessor.GetDescription(typeof(MLMethodType), processInfo.MethodType));
    }

    private void Process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
    {
    }

    private void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
    {
    }

    /// <summary>
    /// The sender is the PyProcess itself, because PyProcess raises Exited with this.
    /// </summary>
    private void Process_Exited(object sender, EventArgs e)
    {
        if (sender == null)
            return;
        var process = (IPyProcess)sender;
        RemoveAndDispose(process);
    }

    /// <summary>
    /// TryAdd ignores an id already present, so a process first terminated and then exited stays
    /// one completed entry and the removal does nothing.
    /// </summary>
    private void RemoveAndDispose(IPyProcess process)
    {
        CompletedProcesses.TryAdd(process.Id, process);
        RunningProcesses.TryRemove(process.Id, out _);
    }

    public override void Stop()
    {
    }
    protected override void OnClosing()
    {
    }

    protected override void OnTerminate()
    {
    }
    private void StopProcess(IPyProcess process)
    {
        process.Stop();
    }
}
