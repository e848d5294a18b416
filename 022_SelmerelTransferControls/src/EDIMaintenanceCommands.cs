/*
 * Menu and toolbar commands for an EDI maintenance control: save, delete and verify, with save and
 * delete forwarding to the EdiMaintenanceControlWpf held in Control. The shared base sets the
 * category and a default Transfer16 image. Each derived constructor runs after the base one and
 * replaces that image with its own.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public abstract class EDIMaintenanceCommandBase : CommandBase
    {
        public EDIMaintenanceCommandBase()
        {			
			this.Category = "EDIMaintenanceCommands";
            this.MenuImage = this.ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Transfer16);
        }

		public EdiMaintenanceControlWpf Control { get; set; }

		/// <summary>
		/// Popup menu availability follows Enabled, including any subclass override, so the context
		/// menu and toolbar show the same state.
		/// </summary>
		public override bool PopupEnabled
		{
			get
			{
				return this.Enabled;
			}
		}
    }

	public class EDIMaintenanceSaveItem : EDIMaintenanceCommandBase
	{
		public EDIMaintenanceSaveItem()
		{
			this.Descriptor = Localizable.Commands.EDIMaintenanceSaveItem;
			this.MenuImage = this.ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Save16_Image);
		}

		public override bool Enabled
		{
			get
			{
				return true;
			}
		}

		protected override void Perform()
		{
            Control.Save();
		}
	}

	public class EDIMaintenanceDeleteItem : EDIMaintenanceCommandBase
	{
		public EDIMaintenanceDeleteItem()
		{
			this.Descriptor = Localizable.Commands.EDIMaintenanceDeleteItem;
            this.MenuImage = this.ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.DeleteIcon);
		}

		public override bool Enabled
		{
			get
			{
				// Delete is available only while the control reports CanDelete. Control is read
				// without a null check, so it must be assigned before the framework queries
				// Enabled.
				return Control.CanDelete;
			}
		}

		protected override void Perform()
		{
			Control.Delete();
		}

	}

	public class EDIMaintenanceVerifyItem : EDIMaintenanceCommandBase
	{
		public EDIMaintenanceVerifyItem()
		{
			this.Descriptor = Localizable.Commands.EDIMaintenanceVerifyItem;
            this.ToolbarImage = this.MenuImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Verify16);

		}

		public override bool Enabled
		{
			get
			{
				return true;
			}
		}

		protected override void Perform()
		{
			
		}

	}
}
