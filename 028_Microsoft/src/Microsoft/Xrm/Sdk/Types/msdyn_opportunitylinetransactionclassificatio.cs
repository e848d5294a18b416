namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_opportunitylinetransactionclassificatio' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_opportunitylinetransactionclassificatio")]
	public partial class msdyn_opportunitylinetransactionclassificatio : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_opportunitylinetransactionclassificatio";

		public msdyn_opportunitylinetransactionclassificatio() :
				base(EntityLogicalName)
		{
		}
	}
}
