/*
 * Turns UUID strings into lower-case 128-bit form so that Equals matches short and full ids.
 */
using System;

namespace JaldaLin
{
    public static class BleUuid
    {

        public static string GetUuid(string uuid)
        {
            // For example, "2902" becomes "00002902-0000-1000-8000-00805f9b34fb".
            return (uuid.Length > 5 ? uuid : "0000" + uuid + "-0000-1000-8000-00805f9b34fb").ToLower();
        }

        public static bool Equals(string key1, string key2)
        {
            key1 = GetUuid(key1);
            key2 = GetUuid(key2);
            return key1.Equals(key2, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
