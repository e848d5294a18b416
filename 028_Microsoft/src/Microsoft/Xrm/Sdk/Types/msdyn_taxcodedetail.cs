namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_taxcodedetail' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_taxcodedetail")]
	public partial class msdyn_taxcodedetail : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_taxcodedetail";

		public msdyn_taxcodedetail() :
				base(EntityLogicalName)
		{
		}
	}
}
