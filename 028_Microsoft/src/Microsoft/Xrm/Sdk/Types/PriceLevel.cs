namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'pricelevel' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("pricelevel")]
	public partial class PriceLevel : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "pricelevel";

		public PriceLevel() :
				base(EntityLogicalName)
		{
		}
	}
}
