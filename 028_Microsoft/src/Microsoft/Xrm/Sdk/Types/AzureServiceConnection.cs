namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'azureserviceconnection' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("azureserviceconnection")]
	public partial class AzureServiceConnection : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "azureserviceconnection";

		public AzureServiceConnection() :
				base(EntityLogicalName)
		{
		}
	}
}
