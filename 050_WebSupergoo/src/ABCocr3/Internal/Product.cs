using System;

namespace WebSupergoo.ABCocr3.Internal
{
    /// <summary>
    /// Provides info about the product.
    /// </summary>
    static class Product
    {
        /// <summary>
        /// gets true when the product is using the 32 bit version of Tesseract
        /// </summary>
        public static bool Uses32Bit
        {
            // A 4-byte pointer means a 32-bit process.
            get { return IntPtr.Size == 4; }
        }
    }
}
