namespace JaldaLin
{
    /// <summary>
    /// Base of the classic Bluetooth (serial port profile) transport.
    /// </summary>
    public abstract class ControllerClassic : ControllerBluetooth
    {
    }
}
