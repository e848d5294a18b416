/*
 * Selects the file transfer protocol, with Ftp as the zero default.
 */
using Selmerel.Core;

namespace Selmerel.Core;

    public enum FtpProtocol
    {
        Ftp,
        Sftp,
        Scp,
        Hdfs,
        Smb,
        Ftps,
        Http
    }
