namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_rolecompetencyrequirement' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_rolecompetencyrequirement")]
	public partial class msdyn_rolecompetencyrequirement : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_rolecompetencyrequirement";

		public msdyn_rolecompetencyrequirement() :
				base(EntityLogicalName)
		{
		}
	}
}
