namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'resourcegroup' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("resourcegroup")]
	public partial class ResourceGroup : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "resourcegroup";

		public ResourceGroup() :
				base(EntityLogicalName)
		{
		}
	}
}
