using System;
using System.Runtime.InteropServices;
using System.Security;

namespace WebSupergoo.ABCocr3.Internal
{
    /// <summary>
    /// Interface to Tesseract OCR engine.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    struct NTess
    {
        /// <summary>
        /// Raw handle to a native engine object. This struct does not own or free it, so copies
        /// share the handle and Delete must be called exactly once.
        /// </summary>
        private IntPtr _Ptr;
        internal NTess(IntPtr p)
        {
            _Ptr = p;
        }

        [SuppressUnmanagedCodeSecurity]
        static class NativeMethods
        {
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "NOcr_New", ExactSpelling = true, SetLastError = true)]
            public static extern IntPtr NOcr_New();
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public static extern void NOcr_Delete(IntPtr Ocr);
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            public static extern string NOcr_get_Version(IntPtr Ocr);
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "NOcr_get_TimeoutMS", ExactSpelling = true, SetLastError = true)]
            public static extern int NOcr_get_TimeoutMS(IntPtr Ocr);
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "NOcr_set_TimeoutMS", ExactSpelling = true, SetLastError = true)]
            public static extern void NOcr_set_TimeoutMS(IntPtr Ocr, int p1);
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public static extern void NOcr_SetErrorLog(IntPtr Ocr, string FileName);
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public static extern void NOcr_SetProgressLog(IntPtr Ocr, string FileName);
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public static extern void NOcr_SetControlLog(IntPtr Ocr, string FileName);
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "NOcr_Init2", ExactSpelling = true, SetLastError = true)]
            public static extern int NOcr_Init(IntPtr Ocr, string datapath, string lang, int seg);
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public static extern void NOcr_SetVariable(IntPtr Ocr, string name, string value);
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, EntryPoint = "NOcr_Ocr", ExactSpelling = true, SetLastError = true)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            public static extern string NOcr_Ocr(IntPtr Ocr, string FileOrUrl);
            [System.Runtime.InteropServices.DllImport("Tesseract.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public static extern void NOcr_End(IntPtr Ocr);
        }

        /// <summary>
        /// Gets a value indicating if this object is null
        /// </summary>
        public bool IsNull { get { return _Ptr == IntPtr.Zero; } }

        /// <summary>
        /// Exposes the handle for internal interop.
        /// </summary>
        internal IntPtr P { get { return _Ptr; } }

        /// <summary>
        /// Standard equality comparison
        /// </summary>
        public override bool Equals(object obj)
        {
            // Equality is by handle, so two copies of one engine compare equal.
            return (obj is NTess) && (this == (NTess)obj);
        }

        /// <summary>
        /// Standard hash code generator
        /// </summary>
        public override int GetHashCode()
        {
            return _Ptr.GetHashCode();
        }

        /// <summary>
        /// Standard equality comparison
        /// </summary>
        public static bool operator ==(NTess left, NTess right)
        {
            return left._Ptr == right._Ptr;
        }

        /// <summary>
        /// Standard inequality comparison
        /// </summary>
        public static bool operator !=(NTess left, NTess right)
        {
            return left._Ptr != right._Ptr;
        }

        /// <summary>
        /// Creates new Ocr Interface
        /// </summary>
        public static NTess New()
        {
            // DllLoader.Init runs before the first native call.
            DllLoader.Init();
            // The handle is not checked for zero here; callers can test IsNull.
            return new NTess(NativeMethods.NOcr_New());
        }

        /// <summary>
        /// Disposes the object
        /// </summary>
        public void Delete()
        {
            // After Delete the handle is dangling, yet IsNull still returns false.
            NativeMethods.NOcr_Delete(_Ptr);
        }

        /// <summary>
        /// Gets the library version number as a text string
        /// </summary>
        public string Version
        {
            get { return NativeMethods.NOcr_get_Version(_Ptr); }
        }

        /// <summary>
        /// Gets or sets the maximum time that OCR should operate in millisecond.
        /// </summary>
        public int TimeoutMS
        {
            get { return NativeMethods.NOcr_get_TimeoutMS(_Ptr); }
            // The value is passed to the native engine as given.
            set { NativeMethods.NOcr_set_TimeoutMS(_Ptr, value); }
        }

        /// <summary>
        /// Sets an error log
        /// </summary>
        /// <remarks>
        /// Passing null to the method removes any log.
        /// </remarks>
        public bool SetErrorLog(string FileName)
        {
            NativeMethods.NOcr_SetErrorLog(_Ptr, FileName);
            // Always returns true; failures inside the native call are not reported.
            return true;
        }

        /// <summary>
        /// Sets a progress log
        /// </summary>
        /// <remarks>
        /// Passing null to the method removes any log.
        /// </remarks>
        public bool SetProgressLog(string FileName)
        {
            NativeMethods.NOcr_SetProgressLog(_Ptr, FileName);
            return true;
        }

        /// <summary>
        /// Sets a control log
        /// </summary>
        /// <remarks>
        /// Passing null to the method removes any log.
        /// </remarks>
        public bool SetControlLog(string FileName)
        {
            NativeMethods.NOcr_SetControlLog(_Ptr, FileName);
            return true;
        }

        /// <summary>
        /// Initializes the OCR engine
        /// </summary>
        /// <remarks>
        /// This function must be called before any use of the object to
        /// initialize the OCR engine.
        /// Returns false on failure.
        /// </remarks>
        /// <param name="language">language code</param>
        /// <param name="datapath">Path to Tesseract data</param>
        /// <param name="seg">layout analysis mode</param>
        public bool Init(string datapath, string language, int seg)
        {
            // A nonzero native result counts as success.
            return NativeMethods.NOcr_Init(_Ptr, datapath, language, seg) != 0;
        }

        /// <summary>
        /// Sets a variable in Tesseract
        /// </summary>
        /// <param name="name">variable name</param>
        /// <param name="value">variable value</param>
        public void SetVariable(string name, string value)
        {
            NativeMethods.NOcr_SetVariable(_Ptr, name, value);
        }

        /// <summary>
        /// Performs the OCR
        /// </summary>
        /// <param name="FileOrUrl">Takes as a parameter a Url or a local file path</param>
        /// <returns>OCR results</returns>
        public string Ocr(string FileOrUrl)
        {
            // Blocks until the engine returns, subject to TimeoutMS.
            return NativeMethods.NOcr_Ocr(_Ptr, FileOrUrl);
        }

        /// <summary>
        /// Ends the OCR Session
        /// </summary>
        public void End()
        {
            NativeMethods.NOcr_End(_Ptr);
        }
    }
}
