namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'contract' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("contract")]
	public partial class Contract : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "contract";

		public Contract() :
				base(EntityLogicalName)
		{
		}
	}
}
