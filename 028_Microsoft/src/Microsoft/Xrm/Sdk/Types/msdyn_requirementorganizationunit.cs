namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_requirementorganizationunit' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_requirementorganizationunit")]
	public partial class msdyn_requirementorganizationunit : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_requirementorganizationunit";

		public msdyn_requirementorganizationunit() :
				base(EntityLogicalName)
		{
		}
	}
}
