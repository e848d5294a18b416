/*
 * Answers two questions about local networking: whether MAUI's Connectivity reports a WiFi
 * profile, and which IPv4 address and mask the device has. For the address it searches up,
 * multicast-capable Ethernet or WiFi interfaces and returns the first match in enumeration order.
 * Link-local 169.254 addresses are skipped, and null is returned when nothing qualifies.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.Maui.Networking;

namespace JaldaLin
{
    public static class SelmerelNetworkInfo
    {
        public class AddressAndMask
        {
            public IPAddress Address;
            public IPAddress Mask;

            public override string ToString()
            {
                return $"Address: {Address}, Mask: {Mask}";
            }
        }

        public static bool IsWiFiAvalable()
        {
            var profiles = Connectivity.ConnectionProfiles;
            return profiles.Contains(ConnectionProfile.WiFi);
        }

        public static AddressAndMask GetNetworkAddress()
        {
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.OperationalStatus == OperationalStatus.Up && ni.SupportsMulticast)
                {
                    // An interface qualifies either by its reported type or by a name starting
                    // with "wlan" or "eth", so an interface reporting some other type can still
                    // match by name.
                    if (ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                        ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ||
                        ni.Name.StartsWith("wlan") ||
                        ni.Name.StartsWith("eth")
                    )
                    {
                        foreach (UnicastIPAddressInformation ip in ni.GetIPProperties().UnicastAddresses)
                        {
                            // "169.254.x.x" - link-local address, exclude it
                            if (ip.Address.AddressFamily == AddressFamily.InterNetwork && !ip.Address.ToString().StartsWith("169.254"))
                            {
                                return new AddressAndMask { Address = ip.Address, Mask = ip.IPv4Mask };
                            }
                        }
                    }
                }
            }

            return null;
        }
    }
}
