namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_uniquenumber' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_uniquenumber")]
	public partial class msdyn_uniquenumber : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_uniquenumber";

		public msdyn_uniquenumber() :
				base(EntityLogicalName)
		{
		}
	}
}
