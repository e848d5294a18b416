namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'relationshiprole' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("relationshiprole")]
	public partial class RelationshipRole : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "relationshiprole";

		public RelationshipRole() :
				base(EntityLogicalName)
		{
		}
	}
}
