namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_opportunitylinetransaction' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_opportunitylinetransaction")]
	public partial class msdyn_opportunitylinetransaction : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_opportunitylinetransaction";

		public msdyn_opportunitylinetransaction() :
				base(EntityLogicalName)
		{
		}
	}
}
