/*
 * Cancelable event data carrying a proposed label; Cancel starts as false.
 */
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
	public class ValidateLabelEditEventArgs : System.ComponentModel.CancelEventArgs
	{
		public ValidateLabelEditEventArgs(string label)
		{
			Label = label;
			Cancel = false;
		}

		public string Label { get; set; }
	}
}
