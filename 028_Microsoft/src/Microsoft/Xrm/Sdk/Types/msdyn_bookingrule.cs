namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_bookingrule' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_bookingrule")]
	public partial class msdyn_bookingrule : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_bookingrule";

		public msdyn_bookingrule() :
				base(EntityLogicalName)
		{
		}
	}
}
