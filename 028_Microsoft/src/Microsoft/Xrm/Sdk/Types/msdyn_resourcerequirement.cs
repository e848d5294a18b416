namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_resourcerequirement' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_resourcerequirement")]
	public partial class msdyn_resourcerequirement : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_resourcerequirement";

		public msdyn_resourcerequirement() :
				base(EntityLogicalName)
		{
		}
	}
}
