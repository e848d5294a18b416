namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'connectionrole' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("connectionrole")]
	public partial class ConnectionRole : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "connectionrole";

		public ConnectionRole() :
				base(EntityLogicalName)
		{
		}
	}
}
