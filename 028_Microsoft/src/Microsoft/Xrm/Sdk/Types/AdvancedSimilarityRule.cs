namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'advancedsimilarityrule' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("advancedsimilarityrule")]
	public partial class AdvancedSimilarityRule : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "advancedsimilarityrule";

		public AdvancedSimilarityRule() :
				base(EntityLogicalName)
		{
		}
	}
}
