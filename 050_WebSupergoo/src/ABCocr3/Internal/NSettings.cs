/*
 * Exposes process-wide license, version and file-deletion settings of the native Tesseract.dll as
 * static members that forward straight to P/Invoke calls. Nothing is cached: every property read
 * or method call crosses into native code. Values therefore reflect what the native side holds at
 * that moment, for example right after InstallLicense or the License setter. RemoteSettings wraps
 * these members and checks LicenseValid after most installs.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;

namespace WebSupergoo.ABCocr3.Internal
{
    /// <summary>
    /// Provides static members for managing settings
    /// </summary>
    static class NSettings
    {
        /// <summary>
        /// Applied to the whole class, so calls into the DLL skip the runtime's stack walk for
        /// unmanaged-code permission.
        /// </summary>
        [SuppressUnmanagedCodeSecurity]
        private static class NativeMethods
        {
            /// <summary>
            /// All imports use the cdecl convention and UTF-16 strings. ExactSpelling means the
            /// exported names must match these names exactly, with no A or W suffix added.
            /// SetLastError lets callers read Marshal.GetLastWin32Error after a call.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public static extern int NSettings_get_Version();
            /// <summary>
            /// The native side returns a BSTR, which the marshaler converts to a string and then
            /// frees.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "NSettings_get_TessVersion", ExactSpelling = true, SetLastError = true)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            public static extern string NSettings_get_TessVersion();
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "NSettings_get_License", ExactSpelling = true, SetLastError = true)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            public static extern string NSettings_get_License();
            /// <summary>
            /// The value is passed as a null-terminated UTF-16 pointer that is valid only for the
            /// duration of the call.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public static extern void NSettings_put_License([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string License);
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "NSettings_get_Licensee", ExactSpelling = true, SetLastError = true)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            public static extern string NSettings_get_Licensee();
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "NSettings_get_LicenseType", ExactSpelling = true, SetLastError = true)]
            public static extern int NSettings_get_LicenseType();
            /// <summary>
            /// Returns the native integer status; RemoteSettings.Register discards it.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public static extern int NSettings_Register();
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "NSettings_get_Key", ExactSpelling = true, SetLastError = true)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            public static extern string NSettings_get_Key();
            /// <summary>
            /// bool results and parameters are marshaled as 4-byte Win32 BOOL values, so any
            /// non-zero native result reads as true; the same holds for the other bool imports.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "NSettings_InstallLicense", ExactSpelling = true, SetLastError = true)]
            public static extern bool NSettings_InstallLicense(string lic, bool p);
            /// <summary>
            /// RegistrationName goes to native code as a UTF-16 pointer because of CharSet.Unicode.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "NSettings_InstallTrialLicense", ExactSpelling = true, SetLastError = true)]
            public static extern bool NSettings_InstallTrialLicense(string RegistrationName);
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public static extern bool NSettings_get_LicenseValid();
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "NSettings_DeleteFile", ExactSpelling = true, SetLastError = true)]
            public static extern bool NSettings_DeleteFile(string FileName);
        }

        /// <summary>
        /// Gets the version number of the OCR engine
        /// </summary>
        public static int Version
        {
            get
            {
                return NativeMethods.NSettings_get_Version();
            }
        }

        /// <summary>
        /// Gets the version number of the OCR engine
        /// </summary>
        public static string TessVersion
        {
            get
            {
                return NativeMethods.NSettings_get_TessVersion();
            }
        }

        /// <summary>
        /// Gets and sets the License text
        /// </summary>
        public static string License
        {
            // The getter returns a fresh string from native memory on each read. The setter hands
            // the text over without checking it; whether it is valid is read separately through
            // LicenseValid.
            get { return NativeMethods.NSettings_get_License(); }
            set { NativeMethods.NSettings_put_License(value); }
        }

        /// <summary>
        /// Gets the license name.
        /// </summary>
        public static string Licensee
        {
            get { return NativeMethods.NSettings_get_Licensee(); }
        }

        /// <summary>
        /// Gets the license type.
        /// </summary>
        public static int LicenseType
        {
            // The raw integer is returned; RemoteSettings casts it to LicenseType.
            get { return NativeMethods.NSettings_get_LicenseType(); }
        }

        /// <summary>
        /// Registers the current license to use it on computers with only restricted access.
        /// </summary>
        public static int Register()
        {
            return NativeMethods.NSettings_Register();
        }

        /// <summary>
        /// Gets the registration key for the current license.
        /// </summary>
        public static string Key
        {
            get { return NativeMethods.NSettings_get_Key(); }
        }

        /// <summary>
        /// Installs a system license.
        /// </summary>
        public static bool InstallLicense(string License, bool System)
        {
            // The parameter named System hides the System namespace inside this method, so fully
            // qualified System names need global:: here. The parameter License likewise hides the
            // License property.
            return NativeMethods.NSettings_InstallLicense(License, System);
        }

        /// <summary>
        /// Installs a trial license.
        /// </summary>
        public static bool InstallTrialLicense(string RegistrationName)
        {
            return NativeMethods.NSettings_InstallTrialLicense(RegistrationName);
        }

        /// <summary>
        /// Returns current valid state of license.
        /// </summary>
        public static bool LicenseValid
        {
            // Queried fresh each time, so it reflects the license most recently installed or set.
            get { return NativeMethods.NSettings_get_LicenseValid(); }
        }

        /// <summary>
        /// Deletes a file, ensures success
        /// </summary>
        public static bool DeleteFile(string FileName)
        {
            // The native result is passed back unchanged, and RemoteSettings exposes it as is.
            return NativeMethods.NSettings_DeleteFile(FileName);
        }
    }
}
