/*
 * Creates a controller for a transport type, or null, and bridge scanners for the given flags.
 */
namespace JaldaLin
{
    public interface IConnectionFactory
    {
        IController? CreateController(ControllerType type);
        IEnumerable<IBridgeScanner> CreateBridgeScanners(BridgeScanFlags flags);
    }
}
