namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'delveactionhub' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("delveactionhub")]
	public partial class DelveActionHub : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "delveactionhub";

		public DelveActionHub() :
				base(EntityLogicalName)
		{
		}
	}
}
