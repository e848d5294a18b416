namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_resourcerequest' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_resourcerequest")]
	public partial class msdyn_resourcerequest : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_resourcerequest";

		public msdyn_resourcerequest() :
				base(EntityLogicalName)
		{
		}
	}
}
