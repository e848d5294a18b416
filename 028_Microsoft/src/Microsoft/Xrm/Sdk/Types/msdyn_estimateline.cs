namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_estimateline' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_estimateline")]
	public partial class msdyn_estimateline : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_estimateline";

		public msdyn_estimateline() :
				base(EntityLogicalName)
		{
		}
	}
}
