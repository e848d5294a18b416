namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'slakpiinstance' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("slakpiinstance")]
	public partial class SLAKPIInstance : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "slakpiinstance";

		public SLAKPIInstance() :
				base(EntityLogicalName)
		{
		}
	}
}
