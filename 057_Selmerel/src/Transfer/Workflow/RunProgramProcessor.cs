using System.Diagnostics;
using System.Text;
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

/// <summary>
/// Runs the program of a run-program (or run-SSIS) step and keeps its exit code and its standard
/// and error output.
/// </summary>
public class RunProgramProcessor : TaskProcessorBase
{
    private readonly IFlowItemDataRunProgram _data;

    public RunProgramProcessor(IFlowRuntimeContext context, IFlowItemDataRunProgram data)
        : base(context, data.Name)
    {
        _data = data;
    }

    /// <summary>Exit code of the program; stays 0 when the step does not wait for it.</summary>
    public int ExitCode { get; private set; }

    public StringBuilder StandardOut { get; } = new();

    public StringBuilder StandardError { get; } = new();

    /// <summary>
    /// Runs with the step's own settings; a failure is reported to the workflow, and the task
    /// completes either way.
    /// </summary>
    protected override void StartTask()
    {
        try
        {
            Run(_data.ProgramName.UncPath, _data.Parameters, _data.StartupDirectory.UncPath);
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(new ErrorInfo(ex));
        }
        finally
        {
            RaiseCompleted();
        }
    }

    /// <summary>
    /// Runs with the program, parameters and startup folder read from the record; failures are
    /// thrown to the caller.
    /// </summary>
    public void StartTask(RecordObject input)
    {
        Run(input.GetString(RunProgram.STR_ProgramPath),
            input.GetString(RunProgram.STR_ParameterString),
            input.GetString(RunProgram.STR_StartupDirectory));
    }

    private void Run(string programPath, string parameters, string startupDirectory)
    {
        var startInfo = new ProcessStartInfo(programPath, parameters ?? string.Empty)
        {
            UseShellExecute = false,
            CreateNoWindow = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };

        if (!string.IsNullOrWhiteSpace(startupDirectory))
            startInfo.WorkingDirectory = startupDirectory;

        if (!string.IsNullOrWhiteSpace(_data.RunAs))
        {
            startInfo.UserName = _data.RunAs;
            startInfo.PasswordInClearText = _data.Password?.Value;
        }

        using var process = new Process { StartInfo = startInfo };
        process.OutputDataReceived += (_, e) => { if (e.Data != null) lock (StandardOut) StandardOut.AppendLine(e.Data); };
        process.ErrorDataReceived += (_, e) => { if (e.Data != null) lock (StandardError) StandardError.AppendLine(e.Data); };

        process.Start();
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();

        if (!_data.WaitForJobToFinish)
            return;

        // Timeout is in seconds; 0 or less waits without limit.
        if (_data.Timeout > 0 && !process.WaitForExit(_data.Timeout * 1000))
        {
            process.Kill(true);
            throw new TransferException($"{_data.Name}: {programPath} did not finish within {_data.Timeout} seconds.");
        }

        process.WaitForExit();
        ExitCode = process.ExitCode;

        if (_data.WriteStandardOutputToTrace && StandardOut.Length > 0)
            TaskMonitoringInfo?.TraceHelper.Add(StandardOut.ToString(), TraceSeverity.Info, TraceEvent.Output);

        if (_data.WriteErrorOutputToTrace && StandardError.Length > 0)
            TaskMonitoringInfo?.TraceHelper.Add(StandardError.ToString(), TraceSeverity.Error, TraceEvent.ProgramError);

        if (_data.FailIfUnsuccessful && ExitCode != _data.SuccessValue)
            throw new TransferException($"{_data.Name}: {programPath} returned exit code {ExitCode}; success is {_data.SuccessValue}.");
    }
}
