namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'privilege' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("privilege")]
	public partial class Privilege : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "privilege";

		public Privilege() :
				base(EntityLogicalName)
		{
		}
	}
}
