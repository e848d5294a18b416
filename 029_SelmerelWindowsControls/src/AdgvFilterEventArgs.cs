/*
 * Event data carrying one filter string, plus the matching handler delegate signature.
 */
using System;

namespace Selmerel.WindowsControls
{
    public class AdgvFilterEventArgs : EventArgs
    {
        public string FilterString { get; set; }
    }

    public delegate void AdgvFilterEventHandler(object sender, AdgvFilterEventArgs e);
}
