namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'campaign' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("campaign")]
	public partial class Campaign : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "campaign";

		public Campaign() :
				base(EntityLogicalName)
		{
		}
	}
}
