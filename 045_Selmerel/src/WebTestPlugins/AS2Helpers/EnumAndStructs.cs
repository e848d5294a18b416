/*
 * Interop helpers: a proxy settings struct laid out for unmanaged code, and string names for two
 * encryption algorithms.
 */
#pragma warning disable CA1507
using System.Runtime.InteropServices;

namespace WebTestPlugins.AS2Helpers
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ProxySettings
    {
        #pragma warning disable SYSLIB1054
        /// <summary>
        /// ByValTStr with SizeConst 50 stores each string inline as 50 Unicode characters including
        /// the terminating null, so longer values are cut to 49 characters, and the four fields
        /// take 400 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string Name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string Username;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string Password;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string Domain;
        #pragma warning restore SYSLIB1054
    };

    public static class EncryptionAlgorithm
    {
        public const string DES3 = "3DES";
        public const string RC2 = "RC2";
    }
}
