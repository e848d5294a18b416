namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'organizationui' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("organizationui")]
	public partial class OrganizationUI : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "organizationui";

		public OrganizationUI() :
				base(EntityLogicalName)
		{
		}
	}
}
