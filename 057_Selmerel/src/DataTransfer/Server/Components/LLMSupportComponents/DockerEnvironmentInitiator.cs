/*
 * Sets up Docker on a VM and brings the container up over one SSH session. It connects, turns off
 * shell history logging, runs the setup script, and then runs or starts the container. The finally
 * block always restores logging, disconnects and detaches the trace handler. Status text from
 * DockerManager is written to the flow trace at verbose level.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Server.Components.Docker;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Server.Components.LLMSupportComponents;

internal class DockerEnvironmentInitiator
{
    private readonly VMConnectInfo _vmInfo;
    private readonly IFlowRuntimeContext _context;
    private readonly SshManager _sshManager;
    private readonly DockerManager _dockerManager;

    public DockerEnvironmentInitiator(VMConnectInfo vmInfo, IFlowRuntimeContext context, string? containerID = null)
    {
        _vmInfo = vmInfo;
        _context = context;
        // GetInstance returns the process-wide SshManager. DockerManager receives the same
        // instance, so the Disconnect in FinalizeProcess closes the connection it used.
        _sshManager = SshManager.GetInstance(_vmInfo);
        _dockerManager = new DockerManager(_vmInfo, containerID);
        _dockerManager.OnDockerStatusChanged += SetLLMStatus;
    }

    public ContainerInfo SetupAndInitialize()
    {
        try
        {
            _sshManager.Connect();
            return Process();
        }
        catch (Exception e)
        {
            // Callers get only a plain Exception with the original message. The original type,
            // such as DuplicatePortException, and its stack trace do not reach them.
            throw new Exception(e.Message);
        }
        finally
        {
            // Runs on both success and failure, so history logging is always enabled again and the
            // handler removed.
            FinalizeProcess();
        }
    }

    private ContainerInfo Process()
    {
        // Runs before the setup script, so the script's commands are sent while HISTCONTROL is set
        // to ignorespace.
        _sshManager.SetCommandLogging(CommandLog.Disable);
        _dockerManager.PrepareEnvironment();
        return _dockerManager.RunOrStartContainer();
    }

    private void FinalizeProcess()
    {
        _sshManager.SetCommandLogging(CommandLog.Enable);
        _sshManager.Disconnect();
        _dockerManager.OnDockerStatusChanged -= SetLLMStatus;
    }

    /// <summary>
    /// Handler for DockerManager status text, which already includes the container ID suffix.
    /// </summary>
    private void SetLLMStatus(string status)
    {
        _context.TraceWriter.Write(new TraceItem(status, TraceSeverity.Verbose));
    }
}
