using System.Text;

namespace JaldaLin
{
    /// <summary>
    /// Builds the hex text payloads of the 613 and 614 requests.
    /// </summary>
    public static class FileTransferRequest
    {
        public static string Get613(long uuid, long control, string name = "log.z")
        {
            byte[] bytes = Encoding.ASCII.GetBytes(name);
            string fieldname = HexConvert.GetString(bytes, bytes.Length);

            // uuid and control are written as at least eight uppercase hex digits each and
            // followed by the converted file name.
            return $"{uuid.ToString("X8")}" + $"{control.ToString("X8")}" + $"{fieldname}";
        }

        public static string Get614(ushort transfer_id, ushort chunk_num)
        {
            // Example: transfer_id 0x12 and chunk 3 give "00120003".
            return $"{transfer_id.ToString("X4")}" + $"{chunk_num.ToString("X4")}";
        }
    }
}
