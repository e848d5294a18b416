/*
 * Toolbar command that expands the primary key conflict tree on its control. It is enabled only
 * while the control reports its toolbar as enabled, and any error from expanding is shown in an
 * error box.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using Selmerel.UserInterface;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	public class PrimaryKeyConflictResolutionExpandAll: PrimaryKeyConflictResolutionCommandBase
	{
		public PrimaryKeyConflictResolutionExpandAll(PrimaryKeyConflictResolutionControlWPF control) : base(control)
		{
			Descriptor = Localizable.Commands.DiagramCommandExpandAll;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ExpandAll16);
		}

		public override bool Enabled => primaryKeyConflictResolutionControl.IsToolBarEnabled;
		protected override void Perform()
		{
			try
			{
				primaryKeyConflictResolutionControl?.ExpendAll();
			}
			catch(Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
