namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'connection' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("connection")]
	public partial class Connection : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "connection";

		public Connection() :
				base(EntityLogicalName)
		{
		}
	}
}
