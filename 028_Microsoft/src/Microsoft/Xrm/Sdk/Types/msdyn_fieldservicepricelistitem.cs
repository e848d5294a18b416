namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_fieldservicepricelistitem' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_fieldservicepricelistitem")]
	public partial class msdyn_fieldservicepricelistitem : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_fieldservicepricelistitem";

		public msdyn_fieldservicepricelistitem() :
				base(EntityLogicalName)
		{
		}
	}
}
