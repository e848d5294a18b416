/*
 * Toolbar and popup command that removes a rule through the inherited RuleEditor.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class ConditionRulesCommandRemoveRule : ConditionRulesEditorCommandBase
	{

		public ConditionRulesCommandRemoveRule()
		{
			Descriptor = Localizable.Commands.ConditionRulesCommandRemoveRule;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Remove);
		}

		public override bool Enabled
		{
			get
			{
				// The null check comes first, so the command is disabled when no editor is
				// attached instead of throwing.
				return RuleEditor != null && RuleEditor.CanDeleteRule;
			}
		}

		/// <summary>
		/// The popup entry shows exactly when the toolbar command is enabled.
		/// </summary>
		public override bool PopupEnabled
		{
			get
			{
				return Enabled;
			}
		}

		protected override void Perform()
		{
			RuleEditor.RemoveRule();
		}
	}
}
