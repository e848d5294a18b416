/*
 * Permission kinds numbered zero to four; Bluetooth is the default value.
 */
namespace JaldaLin
{
    public enum SelmerelPermission
    {
		Bluetooth = 0,
		BluetoothAdmin = 1,
		Location = 2,
		Storage = 3,
		LocalNetwork = 4
	}
}
