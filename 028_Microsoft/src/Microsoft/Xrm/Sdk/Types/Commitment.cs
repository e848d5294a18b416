namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'commitment' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("commitment")]
	public partial class Commitment : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "commitment";

		public Commitment() :
				base(EntityLogicalName)
		{
		}
	}
}
