namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'category' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("category")]
	public partial class Category : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "category";

		public Category() :
				base(EntityLogicalName)
		{
		}
	}
}
