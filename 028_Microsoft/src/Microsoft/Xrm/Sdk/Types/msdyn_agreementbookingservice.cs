namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_agreementbookingservice' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_agreementbookingservice")]
	public partial class msdyn_agreementbookingservice : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_agreementbookingservice";

		public msdyn_agreementbookingservice() :
				base(EntityLogicalName)
		{
		}
	}
}
