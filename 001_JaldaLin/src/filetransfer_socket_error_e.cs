/*
 * File transfer socket error codes, as ushort values 0xFFF0 through 0xFFF8, one per member in
 * order.
 */
namespace JaldaLin
{
    public enum filetransfer_socket_error_e : ushort
    {
        FILETRANSFER_ERROR_NOT_DEFINED = 0xFFF0,
        FILETRANSFER_ERROR_SOCKET_NOT_INITIALIZED = 0xFFF1,
        FILETRANSFER_ERROR_WRONG_TRANSFER_ID = 0xFFF2,
        FILETRANSFER_ERROR_WRONG_CHUNK_NUMBER = 0xFFF3,
        FILETRANSFER_ERROR_CHUNK_NOT_AVAILABLE = 0xFFF4,
        FILETRANSFER_ERROR_FILE_SIZE_ZERO = 0xFFF5,
        /// <summary>
        /// The three numbered codes follow the named ones at 0xFFF6 to 0xFFF8.
        /// </summary>
        FILETRANSFER_ERROR_CODE_1 = 0xFFF6,
        FILETRANSFER_ERROR_CODE_2 = 0xFFF7,
        FILETRANSFER_ERROR_CODE_3 = 0xFFF8,
    }
}
