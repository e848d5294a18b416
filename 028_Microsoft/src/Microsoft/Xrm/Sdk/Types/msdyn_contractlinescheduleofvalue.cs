namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_contractlinescheduleofvalue' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_contractlinescheduleofvalue")]
	public partial class msdyn_contractlinescheduleofvalue : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_contractlinescheduleofvalue";

		public msdyn_contractlinescheduleofvalue() :
				base(EntityLogicalName)
		{
		}
	}
}
