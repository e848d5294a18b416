namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'dynamicpropertyoptionsetitem' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("dynamicpropertyoptionsetitem")]
	public partial class DynamicPropertyOptionSetItem : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "dynamicpropertyoptionsetitem";

		public DynamicPropertyOptionSetItem() :
				base(EntityLogicalName)
		{
		}
	}
}
