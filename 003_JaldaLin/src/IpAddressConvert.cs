/*
 * Converts between dotted addresses and 32-bit integers. Passing the same reverse flag in both
 * directions gives a round trip.
 */
using System;
using System.Net;

namespace JaldaLin
{
    public static class IpAddressConvert
    {
        public static uint IptoUint(string ipAddress, bool reverse)
        {
            if (IPAddress.TryParse(ipAddress, out IPAddress address))
            {
                var addressBytes = address.GetAddressBytes();

                if (reverse && BitConverter.IsLittleEndian)
                {
                    Array.Reverse(addressBytes);
                }

                return BitConverter.ToUInt32(addressBytes, 0);
            }

            return 0;
        }

        public static string UintToIP(uint ip, bool reverse = false)
        {
            byte[] bytes = BitConverter.GetBytes(ip);

            if (reverse && BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }

            return new IPAddress(bytes).ToString();
        }

    }
}
