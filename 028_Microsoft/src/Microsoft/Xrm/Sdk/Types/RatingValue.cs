namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'ratingvalue' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("ratingvalue")]
	public partial class RatingValue : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "ratingvalue";

		public RatingValue() :
				base(EntityLogicalName)
		{
		}
	}
}
