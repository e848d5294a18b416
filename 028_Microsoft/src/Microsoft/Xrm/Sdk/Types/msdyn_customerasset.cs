namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_customerasset' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_customerasset")]
	public partial class msdyn_customerasset : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_customerasset";

		public msdyn_customerasset() :
				base(EntityLogicalName)
		{
		}
	}
}
