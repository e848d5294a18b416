namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'duplicaterulecondition' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("duplicaterulecondition")]
	public partial class DuplicateRuleCondition : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "duplicaterulecondition";

		public DuplicateRuleCondition() :
				base(EntityLogicalName)
		{
		}
	}
}
