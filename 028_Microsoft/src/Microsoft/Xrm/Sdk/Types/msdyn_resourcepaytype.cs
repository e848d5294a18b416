namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_resourcepaytype' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_resourcepaytype")]
	public partial class msdyn_resourcepaytype : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_resourcepaytype";

		public msdyn_resourcepaytype() :
				base(EntityLogicalName)
		{
		}
	}
}
