namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_resourcecategorypricelevel' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_resourcecategorypricelevel")]
	public partial class msdyn_resourcecategorypricelevel : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_resourcecategorypricelevel";

		public msdyn_resourcecategorypricelevel() :
				base(EntityLogicalName)
		{
		}
	}
}
