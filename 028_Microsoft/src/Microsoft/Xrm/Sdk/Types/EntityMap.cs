namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'entitymap' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("entitymap")]
	public partial class EntityMap : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "entitymap";

		public EntityMap() :
				base(EntityLogicalName)
		{
		}
	}
}
