using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Move Current Rule Down
	/// </summary>
	public class ConditionRulesCommandMoveDown : ConditionRulesCommandBase
	{
		/// <summary>
		/// Fixed at construction; this override replaces the base RuleEditor lookup for this
		/// command.
		/// </summary>
		private readonly ConditionControlBase _RuleEditor;
		public ConditionRulesCommandMoveDown(ConditionControlBase ruleEditor)
		{
			_RuleEditor = ruleEditor;
			Descriptor = Localizable.Commands.ConditionRulesCommandMoveDown;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.DownArrow16);
		}
		/// <summary>
		/// Command is enabled if there is a current rule
		/// </summary>
		public override bool Enabled
		{
			get
			{
				// Only checks that a rule is selected, not whether it is already last.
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
            RuleEditor.MoveRuleDown();
		}

	}
}
