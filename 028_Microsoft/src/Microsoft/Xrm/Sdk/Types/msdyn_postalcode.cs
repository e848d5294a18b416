namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_postalcode' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_postalcode")]
	public partial class msdyn_postalcode : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_postalcode";

		public msdyn_postalcode() :
				base(EntityLogicalName)
		{
		}
	}
}
