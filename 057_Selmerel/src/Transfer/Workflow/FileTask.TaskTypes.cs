using Selmerel.Core;
using Selmerel.Core.Logging;
using Selmerel.DataTransfer;
using Selmerel.Logging;
using Selmerel.Plugins;
using MediaDevices;
using RemoteFile;
using Timer = System.Timers.Timer;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// Target format for an export.
    /// </summary>
    public enum ExportFormatType
    {
        DatabaseTable,
        DelimitedFile,
        ExcelFile
    }
}
