namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'officegraphdocument' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("officegraphdocument")]
	public partial class OfficeGraphDocument : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "officegraphdocument";

		public OfficeGraphDocument() :
				base(EntityLogicalName)
		{
		}
	}
}
