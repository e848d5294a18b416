namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'entitydataprovider' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("entitydataprovider")]
	public partial class EntityDataProvider : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "entitydataprovider";

		public EntityDataProvider() :
				base(EntityLogicalName)
		{
		}
	}
}
