/*
 * JSON announcement payload carrying a device's name and network address.
 */
namespace JaldaLin;

public class UdpBroadcast
{
    public string Name { get; set; }
    public string Address { get; set; }
}
