namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_organizationalunit' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_organizationalunit")]
	public partial class msdyn_organizationalunit : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_organizationalunit";

		public msdyn_organizationalunit() :
				base(EntityLogicalName)
		{
		}
	}
}
