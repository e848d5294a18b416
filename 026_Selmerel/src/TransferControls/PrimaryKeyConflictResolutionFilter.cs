/*
 * Checkable command in the EntityFilter group that filters the control's conflict tree to one
 * primary key conflict type when run, with errors shown in an error box.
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
	public class PrimaryKeyConflictResolutionFilter: PrimaryKeyConflictResolutionCommandBase
	{
		private readonly PrimaryKeyConflictType _conflictType;

		public PrimaryKeyConflictResolutionFilter(PrimaryKeyConflictResolutionControlWPF control) : base(control)
		{
			// The type is read from the control once, at construction, so the caller must set it
			// on the control before creating each filter; later changes on the control do not
			// affect this instance. A missing description gives empty menu text.
			_conflictType = control.PrimaryKeyConflictType;
			Descriptor = new LocalizableCommand()
			{
				MenuItemText = _conflictType.GetDescription() ?? ""
			};
			Init();
		}

		private void Init()
		{
			IsCheckable = true;
			CheckGroupName = "EntityFilter";
			Category = "Filter";

			// Each of the four known types has its own icon; any other value falls back to the
			// generic filter icon.
			var image =
				_conflictType == PrimaryKeyConflictType.PrimaryKeyConflict
				? IconManager.GetImage(Localizable.Images.KeyConflicts)
				: _conflictType == PrimaryKeyConflictType.PrimaryKeyIdentified
				? IconManager.GetImage(Localizable.Images.KeyIdentified)
				: _conflictType == PrimaryKeyConflictType.PrimaryKeyNotIdentified
				? IconManager.GetImage(Localizable.Images.KeyNotIdentified)
				: _conflictType == PrimaryKeyConflictType.All
				? IconManager.GetImage(Localizable.Images.All)
				: IconManager.GetImage(Localizable.Images.FilterIcon);
			MenuImage = ToolbarImage = image;
		}

		protected override void Perform()
		{
			try
			{
				primaryKeyConflictResolutionControl?.FilterTree(_conflictType);
			}
			catch(Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
