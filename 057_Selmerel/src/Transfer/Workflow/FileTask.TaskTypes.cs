/*
 * Export targets: a database table, or a delimited, Excel or fixed-length file.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Timer = System.Timers.Timer;

namespace Selmerel.Transfer.Workflow
{
    public enum ExportFormatType
    {
        DatabaseTable,
        DelimitedFile,
        ExcelFile,
        FixedLengthFile
    }
}
