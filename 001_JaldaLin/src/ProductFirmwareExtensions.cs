/*
 * Opens a readable stream over a firmware's data: a resource or a file named by Value, or a zeroed
 * 16384-byte memory stream when Value is null.
 */
using System.Diagnostics;
using System.IO;

namespace JaldaLin
{
    public static class ProductFirmwareExtensions
    {
        public static Stream GetValueStream(this ProductFirmware firmware)
        {
            if (firmware.Value == null)
            {
                return new MemoryStream(new byte[16384]);
            }

            if (firmware.Type.IsResource())
            {
                return ResourceHelper.GetResourceStream(firmware.Value, false);
            }
            else if (firmware.Type.IsFile())
            {
                return File.OpenRead(firmware.Value);
            }
            
            // A type that is neither a resource nor a file breaks into an attached debugger and
            // returns null.
            Debugger.Break();
            return null;
        }
    }
}
