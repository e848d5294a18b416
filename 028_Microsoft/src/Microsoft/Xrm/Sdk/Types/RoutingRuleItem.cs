namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'routingruleitem' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("routingruleitem")]
	public partial class RoutingRuleItem : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "routingruleitem";

		public RoutingRuleItem() :
				base(EntityLogicalName)
		{
		}
	}
}
