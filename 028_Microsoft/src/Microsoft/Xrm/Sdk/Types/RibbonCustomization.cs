namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'ribboncustomization' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("ribboncustomization")]
	public partial class RibbonCustomization : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "ribboncustomization";

		public RibbonCustomization() :
				base(EntityLogicalName)
		{
		}
	}
}
