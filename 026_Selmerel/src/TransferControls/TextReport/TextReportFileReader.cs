using Selmerel.Core;

namespace Selmerel.TransferControls.TextReport
{
    /// <summary>
    /// Represents a text reader specifically for files.
    /// </summary>
    internal class TextReportFileReader
    {
        public TextReportFileReader()
        {
        }
    }
}
