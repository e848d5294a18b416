/*
 * Add, edit and delete commands for validations in an EDI segment editor, each forwarding to the
 * EdiSegmentEditorWpf set in Control. Add is always enabled. Edit and delete both ask the editor's
 * CanEditOrDelete, so they switch on and off together. The base sets the category and a default
 * Transfer16 image, which derived constructors overwrite because they run after it.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public abstract class EDIValidationCommandBase : CommandBase
    {
        public EDIValidationCommandBase()
        {			
			this.Category = "EDIValidationCommands";
            this.MenuImage = this.ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Transfer16);
        }

        public EdiSegmentEditorWpf Control { get; set; }

		/// <summary>
		/// Context menu enablement follows Enabled exactly.
		/// </summary>
		public override bool PopupEnabled
		{
			get
			{
				return this.Enabled;
			}
		}
    }

	public class EDIValidationCommandAdd : EDIValidationCommandBase
	{
		public EDIValidationCommandAdd()
		{
			this.Descriptor = Localizable.Commands.EDIValidationCommandAdd;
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
			Control.AddValidation();
		}
	}

    public class EDIValidationCommandEdit : EDIValidationCommandBase
    {
        public EDIValidationCommandEdit()
        {
            this.Descriptor = Localizable.Commands.EDIValidationCommandEdit;
            this.ToolbarImage = this.MenuImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Edit16);
        }

        public override bool Enabled
        {
            get
            {
                // Control is dereferenced without a null check, so it must be assigned before the
                // command framework reads Enabled.
                return Control.CanEditOrDelete();
            }
        }

        protected override void Perform()
        {
            Control.EditValidation();
        }
    }

    public class EDIValidationCommandDelete : EDIValidationCommandBase
    {
        public EDIValidationCommandDelete()
        {
            this.Descriptor = Localizable.Commands.EDIValidationCommandDelete;
            this.ToolbarImage = this.MenuImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.DeleteIcon);
        }

        public override bool Enabled
        {
            get
            {
                // This is the same test as edit: a validation that can be edited can also be
                // deleted.
                return Control.CanEditOrDelete();
            }
        }

        protected override void Perform()
        {
            Control.DeleteValidation();
        }
    }
}
