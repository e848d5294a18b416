/*
 * Carries the full name of a command that a wizard asks its host to invoke.
 */
using System;

namespace Selmerel.Transfer.Wizards
{
	public class WizardCommandInvokeEventArgs : EventArgs
	{
		public string CommandFullName;

		public WizardCommandInvokeEventArgs(string commandFullName)
		{
			CommandFullName = commandFullName;
		}
	}
}
