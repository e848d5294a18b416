namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'msdyn_postruleconfig' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_postruleconfig")]
	public partial class msdyn_PostRuleConfig : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "msdyn_postruleconfig";

		public msdyn_PostRuleConfig() :
				base(EntityLogicalName)
		{
		}
	}
}
