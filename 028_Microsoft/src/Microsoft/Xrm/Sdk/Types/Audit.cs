namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'audit' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("audit")]
	public partial class Audit : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "audit";

		public Audit() :
				base(EntityLogicalName)
		{
		}
	}
}
