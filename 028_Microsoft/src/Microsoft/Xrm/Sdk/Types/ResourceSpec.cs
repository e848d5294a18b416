namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'resourcespec' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("resourcespec")]
	public partial class ResourceSpec : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "resourcespec";

		public ResourceSpec() :
				base(EntityLogicalName)
		{
		}
	}
}
