namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'routingrule' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("routingrule")]
	public partial class RoutingRule : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "routingrule";

		public RoutingRule() :
				base(EntityLogicalName)
		{
		}
	}
}
