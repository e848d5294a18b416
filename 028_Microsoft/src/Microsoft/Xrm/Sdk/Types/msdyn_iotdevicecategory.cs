namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_iotdevicecategory' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_iotdevicecategory")]
	public partial class msdyn_iotdevicecategory : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_iotdevicecategory";

		public msdyn_iotdevicecategory() :
				base(EntityLogicalName)
		{
		}
	}
}
