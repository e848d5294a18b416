namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_clientextension' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_clientextension")]
	public partial class msdyn_clientextension : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_clientextension";

		public msdyn_clientextension() :
				base(EntityLogicalName)
		{
		}
	}
}
