namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'salesliteratureitem' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("salesliteratureitem")]
	public partial class SalesLiteratureItem : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "salesliteratureitem";

		public SalesLiteratureItem() :
				base(EntityLogicalName)
		{
		}
	}
}
