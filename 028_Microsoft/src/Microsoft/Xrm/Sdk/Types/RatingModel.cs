namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'ratingmodel' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("ratingmodel")]
	public partial class RatingModel : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "ratingmodel";

		public RatingModel() :
				base(EntityLogicalName)
		{
		}
	}
}
