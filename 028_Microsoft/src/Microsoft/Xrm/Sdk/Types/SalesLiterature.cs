namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'salesliterature' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("salesliterature")]
	public partial class SalesLiterature : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "salesliterature";

		public SalesLiterature() :
				base(EntityLogicalName)
		{
		}
	}
}
