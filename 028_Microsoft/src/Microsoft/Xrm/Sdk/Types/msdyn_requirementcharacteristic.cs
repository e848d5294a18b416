namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_requirementcharacteristic' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_requirementcharacteristic")]
	public partial class msdyn_requirementcharacteristic : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_requirementcharacteristic";

		public msdyn_requirementcharacteristic() :
				base(EntityLogicalName)
		{
		}
	}
}
