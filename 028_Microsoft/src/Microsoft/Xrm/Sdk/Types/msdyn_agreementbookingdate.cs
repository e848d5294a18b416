namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_agreementbookingdate' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_agreementbookingdate")]
	public partial class msdyn_agreementbookingdate : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_agreementbookingdate";

		public msdyn_agreementbookingdate() :
				base(EntityLogicalName)
		{
		}
	}
}
