namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'recommendeddocument' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("recommendeddocument")]
	public partial class RecommendedDocument : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "recommendeddocument";

		public RecommendedDocument() :
				base(EntityLogicalName)
		{
		}
	}
}
