/*
 * Internal wrapper shaped like a System.Diagnostics process for a script: output, error and exit
 * events, id, script path and name, start, wait and stop.
 */
using System;
using System.Diagnostics;

namespace Selmerel.Transfer.Server;
internal interface IPyProcess
{
    event DataReceivedEventHandler OutputDataReceived;
    event DataReceivedEventHandler ErrorDataReceived;
    event EventHandler Exited;
    int Id { get; }
    string ScriptPath { get; }
    string ScriptName { get; }
    bool Start();
    void WaitForExit();
    void Stop();
}
