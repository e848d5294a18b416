/*
 * Toolbar command that collapses the primary key conflict tree on its control. It is enabled only
 * while the control reports its toolbar as enabled, and any error from collapsing is shown in an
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
	public class PrimaryKeyConflictResolutionCollapseAll: PrimaryKeyConflictResolutionCommandBase
	{
		public PrimaryKeyConflictResolutionCollapseAll(PrimaryKeyConflictResolutionControlWPF control) : base(control)
		{
			Descriptor = Localizable.Commands.DiagramCommandCollapseAll;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.CollapseAll16);
		}

		public override bool Enabled => primaryKeyConflictResolutionControl.IsToolBarEnabled;
		protected override void Perform()
		{
			try
			{
				primaryKeyConflictResolutionControl?.CollapseAll();
			}
			catch(Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
