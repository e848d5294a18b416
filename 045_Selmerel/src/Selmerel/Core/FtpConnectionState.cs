using System;

namespace Selmerel.Core
{
    /// <summary>
    /// Represents the connection state to a S/FTP server.
    /// </summary>
    [Serializable]
    public class FtpConnectionState
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FtpConnectionState"/> class.
        /// </summary>
        /// <param name="connected"></param>
        /// <param name="nativeErrorCode"></param>
        public FtpConnectionState(bool connected, int nativeErrorCode)
        {
            Connected = connected;
            NativeErrorCode = nativeErrorCode;
        }

        /// <summary>
        /// Returns value indicating whether there is an active connection to an FTP server.
        /// </summary>
        public bool Connected { get; internal set; }

        /// <summary>
        /// Returns the last error code of the client connection.
        /// </summary>
        public int NativeErrorCode { get; set; }
    }
}
