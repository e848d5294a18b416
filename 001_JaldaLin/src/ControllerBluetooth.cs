namespace JaldaLin
{
    /// <summary>
    /// Base of the Bluetooth transports (BLE and classic).
    /// </summary>
    public abstract class ControllerBluetooth : Controller
    {
    }
}
