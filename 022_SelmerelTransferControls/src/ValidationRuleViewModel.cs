#region Using Directives

#endregion

namespace Selmerel.TransferControls
{
	/// <summary>
	/// This class is the view model for the ValidationRulesControl UC.
	/// </summary>
	public class ValidationRuleViewModel
	{
		/// <summary>
		/// Free slot for whatever object a row stands for; this class never reads it.
		/// </summary>
		public object Tag
		{
			get;
			set;
		}

		public ValidationRuleViewModel()
		{
		}

		/// <summary>
		/// Both strings are plain display text for a rule row.
		/// </summary>
		public string ValidationType
		{
			get;
			set;
		}

		public string RuleDescription
		{
			get;
			set;
		}
	}
}
