namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'serviceendpoint' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("serviceendpoint")]
	public partial class ServiceEndpoint : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "serviceendpoint";

		public ServiceEndpoint() :
				base(EntityLogicalName)
		{
		}
	}
}
