namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'hierarchyrule' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("hierarchyrule")]
	public partial class HierarchyRule : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "hierarchyrule";

		public HierarchyRule() :
				base(EntityLogicalName)
		{
		}
	}
}
