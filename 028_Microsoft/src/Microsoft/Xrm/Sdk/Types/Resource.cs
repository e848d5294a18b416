namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'resource' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("resource")]
	public partial class Resource : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "resource";

		public Resource() :
				base(EntityLogicalName)
		{
		}
	}
}
