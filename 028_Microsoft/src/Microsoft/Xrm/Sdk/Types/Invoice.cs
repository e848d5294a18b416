namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'invoice' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("invoice")]
	public partial class Invoice : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "invoice";

		public Invoice() :
				base(EntityLogicalName)
		{
		}
	}
}
