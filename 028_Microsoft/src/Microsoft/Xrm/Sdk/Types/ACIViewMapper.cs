namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'aciviewmapper' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("aciviewmapper")]
	public partial class ACIViewMapper : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "aciviewmapper";

		public ACIViewMapper() :
				base(EntityLogicalName)
		{
		}
	}
}
