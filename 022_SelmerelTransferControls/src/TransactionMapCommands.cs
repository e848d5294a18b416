/*
 * Add and remove commands for transaction maps in a TransactionMapEditor held in Control, which
 * must be assigned before these commands are queried or run. Adding is always enabled. Removal is
 * enabled only when the editor's CanRemove allows it, and PopupEnabled mirrors that state for the
 * context menu.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public abstract class TransactionMapCommandBase : CommandBase
    {
        public TransactionMapCommandBase()
        {			
			// Category groups these commands; derived constructors later replace the default
			// Transfer16 image with their own.
			this.Category = "TransactionMapCommands";
            this.MenuImage = this.ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Transfer16);
        }

        public TransactionMapEditor Control { get; set; }

		public override bool PopupEnabled
		{
			get
			{
				return this.Enabled;
			}
		}
    }

	public class TransactionMapCommandAdd : TransactionMapCommandBase
	{
		public TransactionMapCommandAdd()
		{
			this.Descriptor = Localizable.Commands.TransactionMapCommandAdd;
            this.ToolbarImage = this.MenuImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.ItemAdd16);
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
			Control.AddMap();
		}
	}

    public class TransactionMapCommandDelete : TransactionMapCommandBase
    {
        public TransactionMapCommandDelete()
        {
            this.Descriptor = Localizable.Commands.TransactionMapCommandDelete;
            this.ToolbarImage = this.MenuImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.DeleteIcon);
        }

        public override bool Enabled
        {
            get
            {
                // Evaluated each time enablement is read, so the delete command follows the
                // editor's current state.
                return Control.CanRemove();
            }
        }

        protected override void Perform()
        {
            Control.RemoveMap();
        }
    }
}
