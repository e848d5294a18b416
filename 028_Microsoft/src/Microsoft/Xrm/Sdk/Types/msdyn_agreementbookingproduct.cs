namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_agreementbookingproduct' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_agreementbookingproduct")]
	public partial class msdyn_agreementbookingproduct : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_agreementbookingproduct";

		public msdyn_agreementbookingproduct() :
				base(EntityLogicalName)
		{
		}
	}
}
