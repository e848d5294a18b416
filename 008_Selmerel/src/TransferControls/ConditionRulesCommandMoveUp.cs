using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Move Current Rule Up
	/// </summary>
	public class ConditionRulesCommandMoveUp : ConditionRulesCommandBase
	{
		/// <summary>
		/// Fixed at construction; this override replaces the base RuleEditor lookup for this
		/// command.
		/// </summary>
		private readonly ConditionControlBase _RuleEditor;

		public ConditionRulesCommandMoveUp(ConditionControlBase ruleEditor)
		{
			_RuleEditor = ruleEditor;
			Descriptor = Localizable.Commands.ConditionRulesCommandMoveUp;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.UpArrow16);
		}

		/// <summary>
		/// Command is enabled if there is a current rule
		/// </summary>
		public override bool Enabled
		{
			get
			{
				// Only checks that a rule is selected, not whether it is already first.
				return RuleEditor.CurrentRule != null;
			}
		}

		public override ConditionControlBase RuleEditor
		{
			get
			{
				return _RuleEditor;
			}
		}

		protected override void Perform()
		{
            // Acts on the rule editor passed to the constructor, not on any editor the base class
            // might resolve.
            RuleEditor.MoveRuleUp();
		}

	}
}
