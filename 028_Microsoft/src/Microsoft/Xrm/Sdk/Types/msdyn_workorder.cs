namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_workorder' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_workorder")]
	public partial class msdyn_workorder : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_workorder";

		public msdyn_workorder() :
				base(EntityLogicalName)
		{
		}
	}
}
