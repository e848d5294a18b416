namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'attributemap' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("attributemap")]
	public partial class AttributeMap : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "attributemap";

		public AttributeMap() :
				base(EntityLogicalName)
		{
		}
	}
}
