namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'userquery' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("userquery")]
	public partial class UserQuery : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "userquery";

		public UserQuery() :
				base(EntityLogicalName)
		{
		}
	}
}
