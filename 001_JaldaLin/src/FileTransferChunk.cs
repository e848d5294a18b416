/*
 * Holds one parsed 614 reply, filled field by field by FileTransferUtils.ParseChunk, and turns its
 * status field into a readable error text.
 */
namespace JaldaLin
{
    public class FileTransferChunk
    {
        public ushort transfer_num;
        public ushort chunk_size;
        public bool reply_type;
        public bool socket_initialized;
        /// <summary>
        /// Holds the chunk number on success and an error code on failure, because values of 0xFFF0
        /// and above count as errors.
        /// </summary>
        public ushort chunk_num_or_error_num;
        public ushort available_chunk_count;
        public uint file_size;
        public byte[]? bytes;

        public override string ToString()
        {
            return $"transfer_num:{transfer_num}," +
                $" reply_type:{reply_type}," +
                $" chunk_num_or_error_num:{chunk_num_or_error_num}," +
                $" file_size:{file_size}";
        }

        bool IsError()
        {
            return chunk_num_or_error_num >= 0xFFF0;
        }

        /// <summary>
        /// Example: a value of 5 is below 0xFFF0, so this returns "FILETRANSFER_SUCCESS (0005 /
        /// 5)".
        /// </summary>
        public string GetErrorString()
        {
            var ret = GetErrorStringEx();

            var hex = chunk_num_or_error_num.ToString("X4");
            return $"{ret} ({hex} / {chunk_num_or_error_num})";
        }

        string GetErrorStringEx()
        {
            if (IsError() == false)
                return "FILETRANSFER_SUCCESS";

            // Codes at or above 0xFFF0 that match no enum member fall to FILETRANSFER_UNKNOWN.
            switch (chunk_num_or_error_num)
            {
                case (ushort)filetransfer_socket_error_e.FILETRANSFER_ERROR_NOT_DEFINED:
                    return "FILETRANSFER_ERROR_NOT_DEFINED";
                
                case (ushort)filetransfer_socket_error_e.FILETRANSFER_ERROR_SOCKET_NOT_INITIALIZED:
                    return "FILETRANSFER_ERROR_SOCKET_NOT_INITIALIZED";

                case (ushort)filetransfer_socket_error_e.FILETRANSFER_ERROR_WRONG_TRANSFER_ID:
                    return "FILETRANSFER_ERROR_WRONG_TRANSFER_ID";

                case (ushort)filetransfer_socket_error_e.FILETRANSFER_ERROR_WRONG_CHUNK_NUMBER:
                    return "FILETRANSFER_ERROR_WRONG_CHUNK_NUMBER";

                case (ushort)filetransfer_socket_error_e.FILETRANSFER_ERROR_CHUNK_NOT_AVAILABLE:
                    return "FILETRANSFER_ERROR_CHUNK_NOT_AVAILABLE";

                case (ushort)filetransfer_socket_error_e.FILETRANSFER_ERROR_FILE_SIZE_ZERO:
                    return "FILETRANSFER_ERROR_FILE_SIZE_ZERO";

                case (ushort)filetransfer_socket_error_e.FILETRANSFER_ERROR_CODE_1:
                    return "FILETRANSFER_ERROR_CODE_1";

                case (ushort)filetransfer_socket_error_e.FILETRANSFER_ERROR_CODE_2:
                    return "FILETRANSFER_ERROR_CODE_2";

                case (ushort)filetransfer_socket_error_e.FILETRANSFER_ERROR_CODE_3:
                    return "FILETRANSFER_ERROR_CODE_3";

                default:
                    return "FILETRANSFER_UNKNOWN";
            }
        }
    }
}
