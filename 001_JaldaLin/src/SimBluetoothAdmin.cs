/*
 * Simulated Bluetooth admin that reports every device as paired and Bluetooth enabled.
 */
namespace JaldaLin
{
public class SimBluetoothAdmin : BluetoothAdmin
{
	public SimBluetoothAdmin()
    {
    }

    public override bool IsPaired(string id)
    {
        return true;
    }

    public override bool IsBluetoothEnabled()
    {
        return true;
    }
}
}
