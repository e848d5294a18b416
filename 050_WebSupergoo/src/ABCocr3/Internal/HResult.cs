namespace WebSupergoo.ABCocr3.Internal
{
    /// <summary>
    /// HResult utility class
    /// </summary>
    static class HResult
    {
        /// <summary>
        /// Returns true if the HResult is successful
        /// </summary>
        public static bool Succeeded(int hrCode)
        {
            // A negative value has the top bit set, which marks failure; zero and positive codes
            // are success.
            return (hrCode >= 0);
        }

        /// <summary>
        /// Returns true if the HResult is not successful
        /// </summary>
        public static bool Failed(int hrCode)
        {
            return (hrCode < 0);
        }

        /// <summary>
        /// Returns true if the HResult is an error
        /// </summary>
        public static bool IsError(int hrCode)
        {
            return ((hrCode & unchecked((int)0x80000000)) != 0);
        }

        /// <summary>
        /// Gets the HResult code bits
        /// </summary>
        public static int GetCode(int hrCode)
        {
            // The code is the low 16 bits.
            return (hrCode & 0xFFFF);
        }

        /// <summary>
        /// Gets the HResult facility bits
        /// </summary>
        public static int GetFacility(int hrCode)
        {
            // The facility is bits 16 to 28.
            return ((hrCode >> 16) & 0x1fff);
        }

        /// <summary>
        /// Gets the HResult severity bits
        /// </summary>
        public static int GetSeverity(int hrCode)
        {
            // This returns the top bit of the value, the same bit that IsError tests.
            return ((hrCode >> 31) & 0x00000001);
        }

        /// <summary>
        /// Creates an HResult from the individual bit codes
        /// </summary>
        public static int MakeHResult(int severity, int facility, int code)
        {
            // MakeHResult(1, 7, 5) gives 0x80070005; 7 is the facility FromWin32 uses.
            return (severity << 31) | (facility << 16) | code;
        }

        /// <summary>
        /// Creates an HResult from the Win32 error code that it contains
        /// </summary>
        public static int FromWin32(int win32ErrorCode)
        {
            // Zero and negative values are returned unchanged, so success and values that are
            // already HRESULTs pass through.
            if (win32ErrorCode > 0)
            {
                return MakeHResult(1, 7, win32ErrorCode & 0xFFFF);
            }
            return win32ErrorCode;
        }

        /// <summary>
        /// Creates an HResult from the NT Status code that it contains
        /// </summary>
        public static int FromNT(int ntStatusCode)
        {
            // ORs 0x10000000 into the value.
            return ntStatusCode | 0x10000000;
        }
    }
}
