namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'uom' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("uom")]
	public partial class UoM : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "uom";

		public UoM() :
				base(EntityLogicalName)
		{
		}
	}
}
