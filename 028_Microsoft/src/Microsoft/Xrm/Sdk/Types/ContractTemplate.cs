namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'contracttemplate' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("contracttemplate")]
	public partial class ContractTemplate : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "contracttemplate";

		public ContractTemplate() :
				base(EntityLogicalName)
		{
		}
	}
}
