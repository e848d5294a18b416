namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'opportunitysalesprocess' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("opportunitysalesprocess")]
	public partial class OpportunitySalesProcess : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "opportunitysalesprocess";

		public OpportunitySalesProcess() :
				base(EntityLogicalName)
		{
		}
	}
}
