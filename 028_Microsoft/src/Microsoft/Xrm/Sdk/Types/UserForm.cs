namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'userform' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("userform")]
	public partial class UserForm : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "userform";

		public UserForm() :
				base(EntityLogicalName)
		{
		}
	}
}
