namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'customerrelationship' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("customerrelationship")]
	public partial class CustomerRelationship : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "customerrelationship";

		public CustomerRelationship() :
				base(EntityLogicalName)
		{
		}
	}
}
