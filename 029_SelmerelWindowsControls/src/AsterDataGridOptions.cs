/*
 * Holds settings for one grid column: header text, binding path, read-only and last-column flags,
 * and an image size defaulting to 20 by 20.
 */
namespace Selmerel.WindowsControls
{
    public class AsterDataGridOptions
    {
        public string Header { get; set; } = string.Empty;

        public double ImageWidth { get; set; } = 20;

        public double ImageHeight { get; set; } = 20;

        public string BindingPath { get; set; } = string.Empty;

        public bool IsReadOnly { get; set; }

        public bool IsLastColumn { get; set; } = false;
    }
}
