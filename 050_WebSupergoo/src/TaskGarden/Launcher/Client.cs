/*
 * Asks a separate launcher server to start a process as another user, over a named pipe.
 * LaunchAsUser first sets the server's pulse event and then sends the request. It then blocks on
 * the binary reply. On success it turns the returned process id into a Process object. On failure
 * it throws with the remote exception as the inner exception.
 */
namespace WebSupergoo.TaskGarden.Launcher
{
  using System;
  using System.Diagnostics;
  using System.Runtime.Serialization.Formatters.Binary;
  using System.Threading;
  using WebSupergoo.TaskGarden.Core;
  using WebSupergoo.TaskGarden.Windows;

  class Client : IDisposable
  {
    public Client(string pipeName)
    {
      _pipe = new NamedPipeClient(pipeName);
      _pulse = Server.GetPulseForServer(pipeName);
    }

    /// <summary>
    /// Conditional on DEBUG, so calls to it are removed in non-DEBUG builds.
    /// </summary>
    [Conditional("DEBUG")]
    static void Trace(string format)
    {
    }

    public Process LaunchAsUser(string exe, string arguments, string workingDirectory, string username, string password)
    {
      _pulse.Set();
      BinaryFormatter ff = LooseBinaryFormatterBuilder.Instance;
      ff.Serialize(_pipe.Stream, new LaunchInfo(exe, arguments, workingDirectory, username, password));
      // Blocks until the server writes its reply to the same pipe stream.
      RpcReturnValue rrv = (RpcReturnValue)ff.Deserialize(_pipe.Stream);
      if (rrv.Status != RpcStatus.Success)
        throw new CoreException("Operation failed - see help file for limitations.", rrv.Exception);
      // ReturnValue is taken to be the new process id. GetProcessById throws if that process has
      // already exited.
      return Process.GetProcessById((int)rrv.ReturnValue);
    }

    NamedPipeClient _pipe;
    EventWaitHandle _pulse;

    #region IDisposable Members

    /// <summary>
    /// Either field may be null, and each one is released only if it is set.
    /// </summary>
    public void Dispose()
    {
      if (_pipe != null)
        _pipe.Dispose();
      if (_pulse != null)
        _pulse.Close();
    }

    #endregion
  }
}
