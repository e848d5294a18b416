namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'service' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("service")]
	public partial class Service : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "service";

		public Service() :
				base(EntityLogicalName)
		{
		}
	}
}
