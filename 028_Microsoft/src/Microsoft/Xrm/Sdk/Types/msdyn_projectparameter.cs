namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_projectparameter' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_projectparameter")]
	public partial class msdyn_projectparameter : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_projectparameter";

		public msdyn_projectparameter() :
				base(EntityLogicalName)
		{
		}
	}
}
