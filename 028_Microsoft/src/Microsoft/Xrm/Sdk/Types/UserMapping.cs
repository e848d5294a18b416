namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'usermapping' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("usermapping")]
	public partial class UserMapping : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "usermapping";

		public UserMapping() :
				base(EntityLogicalName)
		{
		}
	}
}
