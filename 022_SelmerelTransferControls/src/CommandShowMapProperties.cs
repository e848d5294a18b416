/*
 * Always-enabled command that points the MappingProperties dockable window at the current record
 * mapper and activates that window through the base-class helper.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;

using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
	public class CommandShowMapProperties : MapEditorCommandBase
	{
		public CommandShowMapProperties()
		{
            Name = GetType().Name;
            Descriptor = Localizable.Commands.CommandShowMapProperties;
            MenuImage = ToolbarImage = Selmerel.WindowsControls.IconManager.GetImage(Localizable.Images.Properties16);
		}

		public override bool Enabled
		{
			get
			{
				// No precondition is checked, so the popup entry is enabled too, because the base
				// class makes PopupEnabled return this value.
				return true;
			}
		}

		protected override void Perform()
		{
			this.ActivatePivotProperties();
		}
	}
}
