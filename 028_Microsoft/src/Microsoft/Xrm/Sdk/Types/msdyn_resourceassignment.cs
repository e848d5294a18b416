namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_resourceassignment' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_resourceassignment")]
	public partial class msdyn_resourceassignment : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_resourceassignment";

		public msdyn_resourceassignment() :
				base(EntityLogicalName)
		{
		}
	}
}
