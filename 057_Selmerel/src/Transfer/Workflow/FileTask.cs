/*
 * File-listing styles, allowed server operations and remote file connection states.
 * ServerAllowedOperation starts at 1, so its zero default matches no named member.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Timer = System.Timers.Timer;

namespace Selmerel.Transfer.Workflow
{
    public enum FileListStyle
    {
        UnixStyle,
        WindowsStyle,
        Unknown
    }

    public enum ServerAllowedOperation
    {
        UploadFile = 1,
        DownloadFile,
        UploadAndDownloadFile
    }

    public enum RemoteFileState
    {
        Disconnected,
        Connecting,
        Ready,
        Sending,
        Reading,
        Processing,
        Disposed
    }
}
