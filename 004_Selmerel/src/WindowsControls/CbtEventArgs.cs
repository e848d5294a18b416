/*
 * Event data for one window: handle, class name, title and dialog flag.
 */
using System;

namespace Selmerel.WindowsControls
{
	public class CbtEventArgs : EventArgs
	{
		public string ClassName;

		public IntPtr Handle;

		public bool IsDialogWindow;

		public string Title;
	}
}
