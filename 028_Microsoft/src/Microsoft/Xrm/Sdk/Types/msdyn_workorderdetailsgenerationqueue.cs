namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_workorderdetailsgenerationqueue' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_workorderdetailsgenerationqueue")]
	public partial class msdyn_workorderdetailsgenerationqueue : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_workorderdetailsgenerationqueue";

		public msdyn_workorderdetailsgenerationqueue() :
				base(EntityLogicalName)
		{
		}
	}
}
