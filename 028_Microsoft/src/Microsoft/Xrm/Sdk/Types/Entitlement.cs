namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'entitlement' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("entitlement")]
	public partial class Entitlement : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "entitlement";

		public Entitlement() :
				base(EntityLogicalName)
		{
		}
	}
}
