namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'contractdetail' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("contractdetail")]
	public partial class ContractDetail : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "contractdetail";

		public ContractDetail() :
				base(EntityLogicalName)
		{
		}
	}
}
