namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_fieldcomputation' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_fieldcomputation")]
	public partial class msdyn_fieldcomputation : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_fieldcomputation";

		public msdyn_fieldcomputation() :
				base(EntityLogicalName)
		{
		}
	}
}
