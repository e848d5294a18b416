namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_quotebookingservicetask' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_quotebookingservicetask")]
	public partial class msdyn_quotebookingservicetask : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_quotebookingservicetask";

		public msdyn_quotebookingservicetask() :
				base(EntityLogicalName)
		{
		}
	}
}
