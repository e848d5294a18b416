/*
 * Holds one queued firmware file: its source, the URL and local path computed for it, and its
 * download state.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class DownloadItem
{
    public string Url { get; set; }
    public string DestinationPath { get; set; }
    public FirmwareSource Source { get; }
    public States State { get; set; }

    public DownloadItem(FirmwareSource source)
    {
        Source = source;
    }

    public string DebugDescription()
    {
        return $"State:{State}, Source:{Source.DebugDescription()}," +
               $" Url:{Url}, DestinationPath:{DestinationPath}";
    }
    public enum States
    {
        /// <summary>
        /// Waiting items; only these are handed out for download.
        /// </summary>
        None,
        Downloaded,
        Failed,
    }
}
