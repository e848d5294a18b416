namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_agreementbookingservicetask' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_agreementbookingservicetask")]
	public partial class msdyn_agreementbookingservicetask : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_agreementbookingservicetask";

		public msdyn_agreementbookingservicetask() :
				base(EntityLogicalName)
		{
		}
	}
}
