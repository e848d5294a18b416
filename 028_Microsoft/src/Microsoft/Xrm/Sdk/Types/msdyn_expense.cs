namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_expense' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_expense")]
	public partial class msdyn_expense : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_expense";

		public msdyn_expense() :
				base(EntityLogicalName)
		{
		}
	}
}
