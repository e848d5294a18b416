namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_schedulingparameter' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_schedulingparameter")]
	public partial class msdyn_schedulingparameter : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_schedulingparameter";

		public msdyn_schedulingparameter() :
				base(EntityLogicalName)
		{
		}
	}
}
