/*
 * Bindable description of a discovered device, holding its name and optional Bluetooth and network
 * addresses.
 */
namespace JaldaLin;

public class Peer : ViewModelBase
{
    private string _bluetoothAddress;
    private string _networkAddress;

    /// <summary>
    /// Plain property: changing Name raises no change notification, unlike the two address
    /// properties.
    /// </summary>
    public string Name { get; set; }

    public string BluetoothAddress
    {
        get => _bluetoothAddress;
        set => SetProperty(ref _bluetoothAddress, value);
    }

    public string NetworkAddress
    {
        get => _networkAddress;
        set => SetProperty(ref _networkAddress, value);
    }

    public override string ToString() => $"Peer: Name:{Name}, BluetoothAddress:{BluetoothAddress}, NetworkAddress:{NetworkAddress}";
}
