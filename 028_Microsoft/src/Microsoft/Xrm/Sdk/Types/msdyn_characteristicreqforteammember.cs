namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_characteristicreqforteammember' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_characteristicreqforteammember")]
	public partial class msdyn_characteristicreqforteammember : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_characteristicreqforteammember";

		public msdyn_characteristicreqforteammember() :
				base(EntityLogicalName)
		{
		}
	}
}
