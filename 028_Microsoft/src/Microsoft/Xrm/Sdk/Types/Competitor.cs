namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'competitor' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("competitor")]
	public partial class Competitor : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "competitor";

		public Competitor() :
				base(EntityLogicalName)
		{
		}
	}
}
