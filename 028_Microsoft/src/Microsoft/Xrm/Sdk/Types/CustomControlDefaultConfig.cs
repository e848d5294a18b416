namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'customcontroldefaultconfig' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("customcontroldefaultconfig")]
	public partial class CustomControlDefaultConfig : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "customcontroldefaultconfig";

		public CustomControlDefaultConfig() :
				base(EntityLogicalName)
		{
		}
	}
}
