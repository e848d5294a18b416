namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_configuration' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_configuration")]
	public partial class msdyn_Configuration : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_configuration";

		public msdyn_Configuration() :
				base(EntityLogicalName)
		{
		}
	}
}
