namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'expiredprocess' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("expiredprocess")]
	public partial class ExpiredProcess : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "expiredprocess";

		public ExpiredProcess() :
				base(EntityLogicalName)
		{
		}
	}
}
