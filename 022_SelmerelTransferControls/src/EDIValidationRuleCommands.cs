/*
 * Move-up and move-down commands that reorder validation rules in a FormValidationRuleWPF held in
 * Control. The base Enabled is false until Control is set. Each subclass combines that check with
 * the form's own answer on whether the move is possible, and Perform forwards to the matching move
 * method.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public abstract class EDIValidationRuleCommandBase : CommandBase
    {
        public EDIValidationRuleCommandBase()
        {			
			this.Category = "EDIValidationRuleCommands";
            this.MenuImage = this.ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Transfer16);
        }

        public FormValidationRuleWPF Control { get; set; }

		public override bool PopupEnabled
		{
			get
			{
				return this.Enabled;
			}
		}

        /// <summary>
        /// Returns false while Control is unassigned, which also disables the popup item through
        /// PopupEnabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return Control != null;
            }
        }
    }

    public class EDIValidationRuleCommandMoveDown : EDIValidationRuleCommandBase
	{
		public EDIValidationRuleCommandMoveDown()
		{
			this.Descriptor = Localizable.Commands.EDIValidationRuleCommandMoveDown;
			this.MenuImage = this.ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.DownArrow16, ImageMode.UseMask);
		}

		public override bool Enabled
		{
			get
			{
                // The && short-circuits, so CanMoveDown is called only after base.Enabled has
                // confirmed that Control is not null.
                return base.Enabled && Control.CanMoveDown();
			}
		}

		protected override void Perform()
		{
			Control.MoveDown();
		}
    }

    public class EDIValidationRuleCommandMoveUp : EDIValidationRuleCommandBase
    {
        public EDIValidationRuleCommandMoveUp()
        {
            this.Descriptor = Localizable.Commands.EDIValidationRuleCommandMoveUp;
            this.MenuImage = this.ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.UpArrow16, ImageMode.UseMask);
        }

        public override bool Enabled
        {
            get
            {
                // Same ordering as move down: the null check on Control runs before CanMoveUp is
                // called.
                return base.Enabled && Control.CanMoveUp();
            }
        }

        protected override void Perform()
        {
            Control.MoveUp();
        }
    }
}
