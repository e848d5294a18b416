namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'customcontrolresource' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("customcontrolresource")]
	public partial class CustomControlResource : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "customcontrolresource";

		public CustomControlResource() :
				base(EntityLogicalName)
		{
		}
	}
}
