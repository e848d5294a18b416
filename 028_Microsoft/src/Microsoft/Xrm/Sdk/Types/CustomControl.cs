namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'customcontrol' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("customcontrol")]
	public partial class CustomControl : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "customcontrol";

		public CustomControl() :
				base(EntityLogicalName)
		{
		}
	}
}
