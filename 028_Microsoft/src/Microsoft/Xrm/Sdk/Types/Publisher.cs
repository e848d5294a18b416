namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'publisher' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("publisher")]
	public partial class Publisher : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "publisher";

		public Publisher() :
				base(EntityLogicalName)
		{
		}
	}
}
