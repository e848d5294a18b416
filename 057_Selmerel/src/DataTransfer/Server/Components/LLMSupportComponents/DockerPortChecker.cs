/*
 * Rejects a host port that a stopped container already binds. It lists the stopped container IDs,
 * inspects each one's port bindings and throws DuplicatePortException on the first match. Running
 * containers are not checked here.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataTransfer.Server.Components.LLMSupportComponents;

public class DockerPortChecker
{
    private readonly DockerManager _dockerManager;

    public DockerPortChecker(VMConnectInfo vmInfo)
    {
        // Builds a separate DockerManager, which creates its own executor and generates a
        // container ID it never uses.
        _dockerManager = new DockerManager(vmInfo);
    }
    public void CheckPortUsage(int port)
    {
        var ids = _dockerManager.GetStoppedContainers();

        foreach (var id in ids)
        {
            var portBindings = _dockerManager.InspectContainer(id);

            if (IsPortInUse(port, portBindings))
            {
                throw new DuplicatePortException(string.Format(Messages.PortIsAlreadyInUsePleaseUseAnotherPort.Text, port));
            }
        }
    }

    private bool IsPortInUse(int port, List<Dictionary<string, object>> portBindings)
    {
        foreach (var binding in portBindings)
        {
            // Compares the port as text with HostPort. For example, 8080 matches "8080", but a
            // binding whose HostPort is empty never matches.
            if (binding.ContainsKey("Port") && binding["Port"].ToString() == port.ToString())
            {
                return true;
            }
        }

        return false;
    }
}
