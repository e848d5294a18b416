/*
 * Runs a Python script as a child process. The constructor fixes a temp file path and a command
 * line of interpreter, that path and the extra arguments. Start writes the script named by
 * ScriptName into the file, launches the process and begins reading standard output. Exit, output
 * and error events of the underlying process are forwarded to this class's events, and the script
 * file is deleted by Stop or, when CleanInstantly is set, on exit.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System;
using System.Diagnostics;
using System.Linq;


namespace Selmerel.Transfer.Server;

internal class PyProcess : IPyProcess
{
    public bool CleanInstantly { get; set; } = true;
    public PyProcess(string executablePath, string scriptName, params string[] args)
    {
        ScriptPath = TempFileManager.GetTempFileName("Temp", "Py");
        ScriptName = scriptName;
        // Arguments are joined with single spaces and no quoting: args ["train"] give "<temp path>
        // train".
        var allArgs = args.AsEnumerable().Prepend(ScriptPath);
        // EnableRaisingEvents is required for Exited to fire; standard output is redirected so
        // OutputDataReceived can deliver lines.
        Process = new Process
        {
            StartInfo = new ProcessStartInfo(executablePath, string.Join(' ', allArgs))
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true
            },
            EnableRaisingEvents = true
        };
        AddEventHandlers();

        void AddEventHandlers()
        {
            Process.Exited += PyProcess_Exited;
            Process.OutputDataReceived += Process_OutputDataReceived;
            Process.ErrorDataReceived += Process_ErrorDataReceived;
        }
    }

    /// <summary>
    /// Reads the OS process id, which Process only provides once Start has launched it.
    /// </summary>
    public int Id => Process.Id;
    public string ScriptPath { get; private set; }
    public string ScriptName { get; private set; }

    public event DataReceivedEventHandler OutputDataReceived;
    public event DataReceivedEventHandler ErrorDataReceived;
    public event EventHandler Exited;

    public bool Start()
    {
        CreateScript();
        var started = Process.Start();
        if (started)
            Process.BeginOutputReadLine();
        return started;
    }

    public void WaitForExit()
    {
        if (!Process.HasExited)
        {
            Process.WaitForExit();
        }
    }

    /// <summary>
    /// Kills only a process still running, then releases the handle and removes the script file.
    /// </summary>
    public void Stop()
    {
        if (!Process.HasExited)
        {
            Process.Kill();
        }
        Process.Close();
        DeleteScript();
    }

    private Process Process { get; }

    private void CreateScript()
    {
        var scriptCreator = new PythonScriptWriter(ScriptPath);
        scriptCreator.Create(ScriptName);
    }

    private void DeleteScript()
    {
        if (FilePath.FileExists(ScriptPath))
            FilePath.DeleteFile(ScriptPath);
    }

    /// <summary>
    /// With CleanInstantly set, the script is deleted before Exited listeners run. Listeners get
    /// this PyProcess as sender.
    /// </summary>
    private void PyProcess_Exited(object sender, EventArgs e)
    {
        if(CleanInstantly)
            DeleteScript();
        Exited?.Invoke(this, e);
    }

    private void Process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
    {
        ErrorDataReceived?.Invoke(sender, e);
    }
    
    private void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
    {
        OutputDataReceived?.Invoke(sender, e);
    }
}
