namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_contractlineinvoiceschedule' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_contractlineinvoiceschedule")]
	public partial class msdyn_contractlineinvoiceschedule : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_contractlineinvoiceschedule";

		public msdyn_contractlineinvoiceschedule() :
				base(EntityLogicalName)
		{
		}
	}
}
