/*
 * Carries a button index and its selection state for radio-button events.
 */
using System;

namespace JaldaLin
{
    public class ColorRadioButtonEventArgs : EventArgs
	{
		public int ButtonIndex { get; set; }
		public bool IsSelected { get; set; }
	}
}
