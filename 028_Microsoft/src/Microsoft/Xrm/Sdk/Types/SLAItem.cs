namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'slaitem' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("slaitem")]
	public partial class SLAItem : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "slaitem";

		public SLAItem() :
				base(EntityLogicalName)
		{
		}
	}
}
