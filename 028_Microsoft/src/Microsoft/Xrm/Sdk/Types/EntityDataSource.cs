namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'entitydatasource' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("entitydatasource")]
	public partial class EntityDataSource : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "entitydatasource";

		public EntityDataSource() :
				base(EntityLogicalName)
		{
		}
	}
}
