/*
 * Common base for the primary key conflict toolbar commands, holding the control they act on; the
 * constructor stores it and the public property lets it be replaced later.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.UserInterface;
using Selmerel.Core;
using Selmerel.Transfer;
using Image = System.Windows.Controls.Image;

namespace Selmerel.TransferControls
{
	public abstract class PrimaryKeyConflictResolutionCommandBase: CommandBase
	{
		public PrimaryKeyConflictResolutionCommandBase(PrimaryKeyConflictResolutionControlWPF control)
		{
			this.primaryKeyConflictResolutionControl = control;
		}

		public PrimaryKeyConflictResolutionControlWPF primaryKeyConflictResolutionControl { get; set; }
	}
}
