/*
 * Declares a MAUI view whose items, selection, font and callbacks are plain members, not bindable
 * properties.
 */
using System;
namespace JaldaLin
{
    public class PickerView : Microsoft.Maui.Controls.View
    {
        public Action IndexChanged;
        public Action StopScrolling { get; set; }
        public System.Collections.IEnumerable ItemsSource { get; set; }
        public int SelectedIndex { get; set; } = -1;
        public double FontSize { get; set; } = -1;
        public string FontFamily { get; set; }
    }
}
